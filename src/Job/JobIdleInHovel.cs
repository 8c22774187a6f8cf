using Valvara.AI;

namespace Valvara
{
    /// <summary>
    /// 空闲时在窝中休息
    /// </summary>
    public class JobIdleInHovel : PrivateJob
    {
        public JobIdleInHovel()
        {
        }

        /// <summary>
        /// A sleep monitor watches the rest. It ends when the actor loses its job or the hovel is
        /// gone.
        /// </summary>
        public JobIdleInHovel(Model actor, Hovel hovel) : base(actor)
        {
            JobMonitor_Sleep jobMonitor = new JobMonitor_Sleep(actor as Animal, hovel);
            AddJobMonitor(jobMonitor);
            AI_Idle.CreatAI(actor as Animal, hovel, jobMonitor, this);
        }
    }
}
