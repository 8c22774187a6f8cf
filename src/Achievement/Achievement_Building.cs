using UnityEngine;
using Valvara;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    public class Achievement_Building : Achievement_CompareValue
    {
        public Achievement_Building()
        {
            
        }

        public Achievement_Building(AchievementConfig config) : base(config)
        {
        }

        protected override void TestHistory()
        {
            // Looks up the building named by testing; count becomes 1 once its level reaches
            // value.
            StaticBuilding staticBuilding = TransientSingleton<BuildingManager>.CurrentInstance.Find(GetConfig<AchievementConfig>().testing);
            if (staticBuilding!=null)
            {
                if (staticBuilding.GetConfig<StaticBuildingConfig>().level >= GetConfig<AchievementConfig>().value)
                {
                    count = 1;
                }
            }
        }

        public override void Test()
        {
           
        }

        /// <summary>
        /// The passed values are ignored; each event checks the same building again, as TestHistory
        /// does.
        /// </summary>
        public override void TestAdd(params object[] values)
        {
            StaticBuilding staticBuilding = TransientSingleton<BuildingManager>.CurrentInstance.Find(GetConfig<AchievementConfig>().testing);
            if (staticBuilding != null)
            {
                if (staticBuilding.GetConfig<StaticBuildingConfig>().level >= GetConfig<AchievementConfig>().value)
                {
                    // count is only ever set to 1 here and is never lowered.
                    count = 1;
                }
            }
        }

    }
}
