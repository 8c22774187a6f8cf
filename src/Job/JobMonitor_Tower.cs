namespace Valvara
{
    /// <summary>
    /// 范围监测工作
    /// </summary>
    public class JobMonitor_Tower : JobMonitor
    {
        public JobMonitor_Tower()
        {
        }
        public JobMonitor_Tower(Animal actor, Model interactive) : base(actor, interactive)
        {

        }

        /// <summary>
        /// Only the actor is checked. The interactive may be null or gone without ending this
        /// monitor.
        /// </summary>
        public override bool Miss()
        {

            if (actor == null || actor.destory || !actor.acceptJobManager.BeUsed)
            {
                Destory();
                return true;
            }
            return false;
        }


        public override void Destory()
        {
            base.Destory();
        }
    }
}
