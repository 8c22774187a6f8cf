using UnityEngine;
using Valvara.AI;
using Valvara.Manager;
using Valvara.Util;
namespace Valvara
{
    /// <summary>
    /// Keeps the base Miss, so both actor and interactive must still hold a job.
    /// </summary>
    public class JobMonitor_Production : JobMonitor
    {

        public JobMonitor_Production()
        {
        }
        public JobMonitor_Production(Animal actor, Model interactive) : base(actor, interactive)
        {

        }


        public override void Destory()
        {
            base.Destory();
        }

    }
}
