
namespace Valvara
{
    public class JobMonitor_Exploringly : JobMonitor
    {
        public JobMonitor_Exploringly()
        {
        }
        public JobMonitor_Exploringly(Animal actor, Model interactive) : base(actor, interactive)
        {

        }

        /// <summary>
        /// Only the actor is checked, so a null or destroyed interactive does not end this monitor.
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
