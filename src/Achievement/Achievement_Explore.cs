using Valvara;
using UnityEngine;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// Inherits TestAdd from Achievement_AddCount, so each event adds one.
    /// </summary>
    public class Achievement_Explore : Achievement_AddCount
    {
        public Achievement_Explore()
        {
           
        }

        public Achievement_Explore(AchievementConfig config) : base(config)
        {
        }

        public override void Test()
        {
            
        }

    }
}
