using Valvara.AI;
using Valvara.Util;
using Valvara;
using UnityEngine;
namespace Valvara
{
    /// <summary>
    /// Keeps the base Miss; target is stored as the interactive.
    /// </summary>
    public class JobMonitor_RemoveJob : JobMonitor
    {
        public JobMonitor_RemoveJob()
        {

        }
        public JobMonitor_RemoveJob(Animal actor, Model target) : base(actor, target)
        {
        }
    }
}
