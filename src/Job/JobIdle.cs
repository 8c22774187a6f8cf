using UnityEngine;
using Valvara.AI;
using Valvara.Manager;
using Valvara.Util;
using AstarClass;

namespace Valvara
{
    /// <summary>
    /// 空闲行为
    /// </summary>
    public class JobIdle : PrivateJob
    {
     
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
        public JobIdle()
        {
        }

       

        /// <summary>
        /// node must not be null, because its position is where the idle AI sends the actor. The
        /// monitor is listed on the job before the AI is created.
        /// </summary>
        public JobIdle(Model actor,AstarClass.Node node) : base(actor)
        {

           
            this.node = node;
            JobMonitor_Production jobMonitor = new JobMonitor_Production(actor as Animal, creater);
            AddJobMonitor(jobMonitor);
            AI_Idle.CreatAI(actor as Animal, node.position, jobMonitor,this);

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
