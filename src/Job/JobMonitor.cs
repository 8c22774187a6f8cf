using System.Xml;
using Valvara.Manager;

namespace Valvara
{
    /// <summary>
    /// 生物的工作的监视器 
    /// </summary>
    public class JobMonitor
    {

        /// <summary>
        /// 工作的具有生物
        /// </summary>
        public Animal actor;
        /// <summary>
        /// 工作的交互者
        /// </summary>
        public Model interactive;


        /// <summary>
        /// 完成
        /// </summary>
        private bool complete;
       
        /// <summary>
        /// 销毁了
        /// </summary>
        private bool destory;
      
        /// <summary>
        /// The empty constructor lets Job create monitors by type name on load.
        /// </summary>
        public JobMonitor()
        {
        }

        public JobMonitor(Animal actor, Model interactive)
        {
            this.actor = actor;
            this.interactive = interactive;
        }

        public virtual void Destory()
        {
            destory = true;


        }


        /// <summary>
        /// 检测是否没有完成
        /// true就是没有完成
        /// </summary>
        /// <returns></returns>
        public virtual bool Miss()
        {
            // Fails once the actor is gone or holds no job.
            if (actor == null || actor.destory || !actor.acceptJobManager.BeUsed)
            {
                Destory();
                return true;
            }

            // The interactive must also exist and hold a job. Subclasses override Miss to relax
            // this check.
            if (interactive == null || interactive.destory || !interactive.acceptJobManager.BeUsed)
            {
                Destory();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 销毁了
        /// </summary>
        /// <returns></returns>
        public bool IsDestory
        {
            get
            {
                return destory;
            }
        }

        public virtual void Complete(Job job)
        {

            complete = true;

        }




        /// <summary>
        /// 完成了
        /// </summary>
        /// <returns></returns>
        public bool IsComplete
        {
            get
            {
                return complete;
            }
        }

        #region 档案
        /// <summary>
        /// Actor and interactive are written only on save. On load they are resolved in
        /// CrossReference, after all things exist. The two flags are handled in both modes.
        /// </summary>
        public virtual void Serialize(System.Xml.XmlElement rootNode)
        {
            this.rootNode = rootNode;

            if (Scribe.mode == LoadSaveMode.Save)
            {

                Scribe.SerializeThing(rootNode, "actor", ref actor);
                Scribe.SerializeThing(rootNode, "interactive", ref interactive);
               
            }

            Scribe.SerializeBool(rootNode, "complete", ref complete);
            Scribe.SerializeBool(rootNode, "destory", ref destory);

        }
        protected XmlElement rootNode;

        public virtual void CrossReference()
        {
            Scribe.SerializeThing(rootNode, "actor", ref actor);
            Scribe.SerializeThing(rootNode, "interactive", ref interactive);
        }

        #endregion 档案
    }
}
