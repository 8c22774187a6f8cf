
namespace Valvara
{
 
    public class JobMonitor_Sleep : JobMonitor
    {
        public JobMonitor_Sleep()
        {
        }
        public JobMonitor_Sleep(Animal actor, Model interactive) : base(actor, interactive)
        {

        }

        /// <summary>
        /// The actor must still hold a job. The interactive only needs to exist.
        /// </summary>
        public override bool Miss()
        {
            if (actor == null || actor.destory || !actor.acceptJobManager.BeUsed)
            {
                Destory();
                return true;
            }
            if (interactive == null || interactive.destory)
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
