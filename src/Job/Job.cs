using System.Collections.Generic;
using System.Xml;
using Valvara.Manager;

namespace Valvara
{
    /// <summary>
    /// 生物间的工作
    /// </summary>
    public abstract class Job
    {
        private int id;

        public Model creater;
        /// <summary>
        /// 销毁了
        /// </summary>
        private bool destory;



        /// <summary>
        /// 工作监测器
        /// </summary>
        protected List<JobMonitor> jobMonitors = new List<JobMonitor>();

        /// <summary>
        /// Used when loading. No id is requested here, so the id must come from Serialize.
        /// </summary>
        public Job()
        {
            Post();
        }

        /// <summary>
        /// Post runs before creater is set, so overrides of Post cannot see it. After that, an id
        /// is requested from JobManager.
        /// </summary>
        public Job(Model creater)
        {
            Post();
            this.creater = creater;
            TransientSingleton<JobManager>.CurrentInstance.NextId(this);

        }

        public virtual void Post()
        {
            
        }
        public void SetId(int id)
        {
            this.id = id;
        }


        public bool IsCancel
        {
            get
            {
                return false;
            }
        }

        public int GetId()
        {
            return id;
        }
        public void AddJobMonitor(JobMonitor jobMonitor)
        {
            jobMonitors.Add(jobMonitor);
        }

        /// <summary>
        /// Returns -1 when the monitor is not in the list.
        /// </summary>
        public int GetJobMonitorId(JobMonitor jobMonitor)
        {
           return jobMonitors.IndexOf(jobMonitor);
        }


        /// <summary>
        /// 清空model记录
        /// </summary>
        /// <param name="model"></param>
        public virtual void ClearModel(Model model)
        {
          
        }




        /// <summary>
        /// Throws for an index out of range, such as -1 from GetJobMonitorId.
        /// </summary>
        public JobMonitor FindJobMonitor(int jobMonitorId)
        {

            return jobMonitors[jobMonitorId];

        }

        public T Find<T>() where T : Job
        {


            return null;
        }

        /// <summary>
        /// 根据具体情况决定可不可以接受
        /// </summary>
        public bool CanAccept
        {
            get
            {                 


                return true;
            }
        }


        /// <summary>
        /// 接受
        /// </summary>
        public void Accept()
        {


        }

        /// <summary>
        /// 没有完成
        /// </summary>
        public bool IsMiss
        {
            get
            {
               

                return false;
            }
        }

        /// <summary>
        /// 任务完成
        /// </summary>
        public bool IsComplete
        {
            get
            {
                

                return true;
            }
        }

        public bool IsDestory
        {
            get
            {
                return destory;
            }
        }

        /// <summary>
        /// 每帧执行一次
        /// </summary>
        /// <returns></returns>
        public virtual void Miss()
        {
            // The job is destroyed once its creater is gone or has taken a different job.
            if (creater == null||creater.destory ||creater.acceptJobManager.GetJob!=this)
            {
                Destory();
            }
            // First pass drops monitors whose Miss reports failure. i steps back so the shifted
            // item is still checked.
            for (int i = 0; i < jobMonitors.Count; i++)
            {
                if (jobMonitors[i].Miss())
                {
                    jobMonitors.RemoveAt(i);
                    i--;
                }
            }

            // Second pass drops monitors already destroyed or completed.
            for (int i = 0; i < jobMonitors.Count; i++)
            {
                if (jobMonitors[i].IsDestory )
                {
                    jobMonitors.RemoveAt(i);
                    i--;
                }
                else if(jobMonitors[i].IsComplete)
                {
                    jobMonitors.RemoveAt(i);
                    i--;
                }
              
            }

           

        }

        /// <summary>
        /// actor停止工作了
        /// </summary>
        /// <param name="actor"></param>
        public void RemoveMonitor(Model actor)
        {
            // Removes every monitor for this actor, not just the first one.
            for (int i = 0; i < jobMonitors.Count; i++)
            {

                if (jobMonitors[i].actor.Equals(actor))
                {
                    jobMonitors.RemoveAt(i);
                    i--;
                }
            }
        }


         
        public virtual void Reset()
        {
        }
        /// <summary>
        /// 将资源送往需求者
        /// </summary>
        /// <param name="resource"></param>
        public virtual void DeliverResource(Model resource)
        {
        }

        /// <summary>
        /// Marks the job and each monitor destroyed, then empties the list so no monitor survives.
        /// </summary>
        public void Destory()
        {
            destory = true;
            foreach (JobMonitor jobMonitor in jobMonitors)
            {
                jobMonitor.Destory();
            }
            jobMonitors.Clear();
        }


        #region 档案
        /// <summary>
        /// On save, writes id, the destroyed flag, the creater id and one child element per
        /// monitor, named after its type. On load, monitors are rebuilt from those child names in
        /// saved order.
        /// </summary>
        public virtual void Serialize(System.Xml.XmlElement rootNode)
        {
            this.rootNode = rootNode;

            Scribe.SerializeInt(rootNode, "id", ref id, 0);

            Scribe.SerializeBool(rootNode, "destory", ref destory);
           

            if (Scribe.mode == LoadSaveMode.Save)
            {

                if (creater != null)
                {
                    int id = creater.GetId();
                    Scribe.SerializeInt(rootNode, "createrId", ref id, 0);
                }
                foreach (var jobMonitor in jobMonitors)
                {
                    jobMonitor.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, jobMonitor.GetType().Name));
                }
                

            }
            else
            {
             
                foreach (XmlNode child in rootNode.ChildNodes)
                {
                    // The type name is tried under SuperProject first, then under Valvara.
                    System.Type monitorType = System.Type.GetType("SuperProject." + child.Name) ?? System.Type.GetType("Valvara." + child.Name);
                    JobMonitor jobMonitor = System.Activator.CreateInstance(monitorType) as JobMonitor;
                    jobMonitors.Add(jobMonitor);
                    jobMonitor.Serialize(child as XmlElement);
                    
                }
                
            }

        }

        protected XmlElement rootNode;

        /// <summary>
        /// Called after every object is loaded, so the creater id can be resolved through
        /// IdManager.
        /// </summary>
        public virtual void CrossReference()
        {
            if(rootNode.HasAttribute("createrId"))
            {
                int createrId = 0;
                Scribe.SerializeInt(rootNode, "createrId", ref createrId, 0);
                creater = TransientSingleton<IdManager>.CurrentInstance.Find(createrId) as Model;
            }

            foreach (var jobMonitor in  jobMonitors)
            {
                jobMonitor.CrossReference();
            }
        }


        #endregion
    }
}
