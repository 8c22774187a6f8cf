using UnityEngine;
using Valvara.AI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 前往探索岛屿
    /// </summary>
    public class JobExploringly : Job
    {
        public JobExploringly()
        {
        }

        /// <summary>
        /// The hovel becomes the monitor's interactive and may be null. JobMonitor_Exploringly
        /// never checks the interactive.
        /// </summary>
        public JobExploringly(Model actor, Hovel hovel = null) : base(actor)
        {
            AddJobMonitor(new JobMonitor_Exploringly(actor as Animal, hovel));
        }

    }
}
