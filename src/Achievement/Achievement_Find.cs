using UnityEngine;
using Valvara.Manager;

namespace Valvara
{
    /// <summary>
    /// Each event adds one through Achievement_AddCount.TestAdd.
    /// </summary>
    public class Achievement_Find : Achievement_AddCount
    {
        public Achievement_Find()
        {

        }

        public Achievement_Find(AchievementConfig config) : base(config)
        {
        }

        public override void Test()
        {
           
        }

    }
}
