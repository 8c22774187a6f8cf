using UnityEngine;
using Valvara.AI;
using Valvara.Manager;
using Valvara.Util;
using AstarClass;

namespace Valvara
{
    /// <summary>
    /// 收集行为
    /// </summary>
    public class JobCollect : PrivateJob
    {

        /// <summary>
        /// 生产的目标
        /// </summary>
        private Actor production;

        /// <summary>
        /// 要去的格子
        /// </summary>
        private AstarClass.Node node;
        /// <summary>
        /// 有资源
        /// </summary>
        private bool haveRes;
        /// <summary>
        /// Empty constructor for rebuilding the job from a save.
        /// </summary>
        public JobCollect()
        {
        }

       

        /// <summary>
        /// The base constructor registers the job for actor. production is the target and node the
        /// cell to go to; no monitor is added here.
        /// </summary>
        public JobCollect(Model actor, Actor production, AstarClass.Node node) : base(actor)
        {

            this.production = production;

            this.node = node;

        }

        public override void Miss()
        {
            base.Miss();

        }

        private bool FindActor()
        {
            return true;
        }
        public bool IsAccept
        {
            get
            {
                return haveRes;
            }
        }
        /// <summary>
        /// 将资源送往需求者
        /// </summary>
        /// <param name="resource"></param>
        public override void DeliverResource(Model resource)
        {
            base.DeliverResource(resource);
        }
    }
}
