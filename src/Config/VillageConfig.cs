using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 部落的配置
    /// </summary>
    public class VillageConfig : Config
    {
        /// <summary>
        /// 通关需要的功能建筑
        /// </summary>
        private string[] unlock;

        public StaticBuildingConfig[] staticBuildingConfigs;
        /// <summary>
        /// 通关需要的装饰建筑
        /// </summary>
        public IDCount[] need;
        /// <summary>
        /// 通关需要达到朋友度总值限制
        /// </summary>
        public int limit;
        /// <summary>
        /// 通关完成获得的钻石
        /// </summary>
        public int reward;

        /// <summary>
        /// 通关完成获得的积分
        /// </summary>
        public int rewardPoint;
        /// <summary>
        /// Resolves each name in unlock to its StaticBuildingConfig after the base references load.
        /// Index i of staticBuildingConfigs matches unlock[i].
        /// </summary>
        public override void LoadReferenceConfig()
        {
            base.LoadReferenceConfig();

            // Without unlock, staticBuildingConfigs keeps whatever value it already had.
            if (unlock != null)
            {
                staticBuildingConfigs = new StaticBuildingConfig[unlock.Length];
                for (int i = 0; i < unlock.Length; i++)
                {
                    staticBuildingConfigs[i] = DefDatabase<StaticBuildingConfig>.GetNamed(unlock[i],true);
                    
                }

            }
        }
    }
}
