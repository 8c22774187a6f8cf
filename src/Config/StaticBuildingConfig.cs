using UnityEngine;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 静态建筑的配置
    /// </summary>
    public class StaticBuildingConfig : ModelConfig
    {
        /// <summary>
        /// 对应的功能区域的类型
        /// </summary>
        public string type;
        /// <summary>
        /// 建造等级
        /// </summary>
        public int level;
    
        /// <summary>
        /// 朋友上限
        /// </summary>
        public int friendLimit;
        /// <summary>
        /// 需要的特殊道具
        /// </summary>
        public IDCount needSpecial;
        /// <summary>
        /// 需要解锁的建筑物的等级
        /// </summary>
        public int unlockBuild;
        /// <summary>
        /// 需要解锁的部落
        /// </summary>
        public string unlockVillage;
        /// <summary>
        /// 需要解锁需要的钻头
        /// </summary>
        public int[] unlockDiamond;
        /// <summary>
        /// 需要通关的地图
        /// </summary>
        public int unlock;
        /// <summary>
        /// 最高通关的地图
        /// </summary>
        public int limitMap;
        /// <summary>
        /// 需要解锁的时间
        /// </summary>
        public int openTime;

        /// <summary>
        /// 需要解锁的建筑
        /// </summary>
        public string unlockBuilding;
        /// <summary>
        /// 建造消耗
        /// </summary>
        public IDCount[] need = new IDCount[0];

        /// <summary>
        /// 模型缩放
        /// </summary>
        public Vector2 scale;


        /// <summary>
        /// icon的第二形态
        /// </summary>
        public string iconPath2;

        /// <summary>
        /// Caches for the four getters below. Each holds either the specific prefab or the shared
        /// fallback.
        /// </summary>
        private GameObject constructionModel;

        private GameObject completeModel;

        private GameObject levelUpModel;

        private GameObject levelUpCompleteModel;
        

        /// <summary>
        /// Loads the text of modelPath before its first underscore plus "_Construction". For
        /// example, "Prefab/Build/House_1" gives "Prefab/Build/House_Construction".
        /// </summary>
        public GameObject ConstructionModel
        {
            get
            {
                if (constructionModel == null)
                {
                    // modelPath must be non-null and contain a character other than "_", or
                    // pathParts[0] fails. An underscore in a folder name also cuts the path there.
                    string[] pathParts = modelPath.Split("_".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    constructionModel = ResourceUtil.TryLoad<GameObject>(pathParts[0]+ "_Construction");
                }
                // The shared default is used only when the specific prefab fails to load.
                if (constructionModel == null)
                {
                    constructionModel = ResourceUtil.TryLoad<GameObject>("Prefab/Build/Building_Construction");
                }
                return constructionModel;
            }
        }

        /// <summary>
        /// Same rule as ConstructionModel, with the "_Complete" suffix and the shared
        /// Building_Complete fallback.
        /// </summary>
        public GameObject CompleteModel
        {
            get
            {
                if (completeModel == null)
                {
                    string[] pathParts = modelPath.Split("_".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    completeModel = ResourceUtil.TryLoad<GameObject>(pathParts[0] + "_Complete");
                }
                if (completeModel == null)
                {
                    completeModel = ResourceUtil.TryLoad<GameObject>("Prefab/Build/Building_Complete");
                }
                return completeModel;
            }
        }

        /// <summary>
        /// Same rule as ConstructionModel, with the "_LevelUp" suffix and the shared
        /// Building_LevelUp fallback.
        /// </summary>
        public GameObject LevelUpModel
        {
            get
            {
                if (levelUpModel == null)
                {
                    string[] pathParts = modelPath.Split("_".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    levelUpModel = ResourceUtil.TryLoad<GameObject>(pathParts[0] + "_LevelUp");
                }
                if (levelUpModel == null)
                {
                    levelUpModel = ResourceUtil.TryLoad<GameObject>("Prefab/Build/Building_LevelUp");
                }
                return levelUpModel;
            }
        }

        /// <summary>
        /// Same rule as ConstructionModel, with the "_LevelUpComplete" suffix and the shared
        /// Building_LevelUpComplete fallback.
        /// </summary>
        public GameObject LevelUpCompleteModel
        {
            get
            {
                if (levelUpCompleteModel == null)
                {
                    string[] pathParts = modelPath.Split("_".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    levelUpCompleteModel = ResourceUtil.TryLoad<GameObject>(pathParts[0] + "_LevelUpComplete");
                }
                if (levelUpCompleteModel == null)
                {
                    levelUpCompleteModel = ResourceUtil.TryLoad<GameObject>("Prefab/Build/Building_LevelUpComplete");
                }
                return levelUpCompleteModel;
            }
        }

    }
}
