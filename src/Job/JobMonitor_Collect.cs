using UnityEngine;
using Valvara.AI;
using Valvara.Manager;
using Valvara.Util;
namespace Valvara
{
    public class JobMonitor_Collect : JobMonitor
    {
        public JobMonitor_Collect()
        {
        }
        public JobMonitor_Collect(Animal actor, Model interactive) : base(actor, interactive)
        {

        }

        /// <summary>
        /// Same as the base check, except the interactive only has to exist; it need not hold a
        /// job.
        /// </summary>
        public override bool Miss()
        {

            if (actor == null || actor.destory || !actor.acceptJobManager.BeUsed)
            {
                Destory();
                return true;
            }
            if (interactive == null || interactive.destory )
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
