using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Valvara.Manager
{
    /// <summary>
    /// 建筑管理器
    /// </summary>
    public class BuildingManager : TransientSingleton<BuildingManager>
    {
        #region 变量
        /// <summary>
        /// 各类型建筑的配置，按等级排列（下标即等级）
        /// </summary>
        public Dictionary<string, List<StaticBuildingConfig>> keyValuePairs;

        /// <summary>
        /// 主地图上的建筑
        /// </summary>
        private List<StaticBuilding> staticBuildings = new List<StaticBuilding>();

        public List<StaticBuilding> StaticBuildings
        {
            get { return staticBuildings; }
        }

        /// <summary>
        /// 部落等级（神树的等级）
        /// </summary>
        public int TreeLV
        {
            // Find returns null if there is no tree, which throws here. NewGame always creates
            // one; otherwise it comes from the save.
            get { return Find("tree").level; }
        }
        #endregion
        #region 功能
        public void Init()
        {
            // Each type's list is sorted by ascending level, so [0] is its lowest level.
            keyValuePairs = DefDatabase<StaticBuildingConfig>.AllDefs.GroupBy(x => x.type)
                .ToDictionary(x => x.Key, y => y.OrderBy(x => x.level).ToList());
        }

        /// <summary>
        /// 新游戏只有1级的神树，其余建筑随解锁区域和建筑升级出现
        /// </summary>
        public void NewGame()
        {
            // First throws if no level-1 tree config exists.
            CreatBuilding(keyValuePairs["tree"].First(x => x.level == 1));
        }

        public void Update(float deltaTime)
        {
            //点数够了就揭开下一块建筑区域
            if (TransientSingleton<GlobalMapManager>.CurrentInstance.IsMainMap)
            {
                // Only while the main map is shown; the current animal point total drives the
                // unlock.
                TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.TestBuildingUnlock(TransientSingleton<AnimalManager>.CurrentInstance.Point);
            }
            for (int i = 0; i < staticBuildings.Count; i++)
            {
                staticBuildings[i].Update(deltaTime);
            }
        }

        /// <summary>
        /// 每分钟，建造倒计时
        /// </summary>
        public void TickMin()
        {
            for (int i = 0; i < staticBuildings.Count; i++)
            {
                staticBuildings[i].TickMin();
            }
        }

        /// <summary>
        /// 在主地图该类型的位置（BuildingPos下同名的点）建一座建筑，每种类型只有一座
        /// </summary>
        public StaticBuilding CreatBuilding(StaticBuildingConfig config)
        {
            // One building per type: a repeat call returns the existing one, so unlocks can run
            // again safely.
            StaticBuilding building = Find(config.type);
            if (building != null)
            {
                return building;
            }
            // Needs a child "BuildingPos/<type>" on the terrain; Transform.Find returns null
            // without it.
            Vector2 pos = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.Find("BuildingPos/" + config.type).position;
            building = new StaticBuilding(config, pos);
            staticBuildings.Add(building);
            return building;
        }

        /// <summary>
        /// 揭开建筑区域时，出现点数已够的0级建筑（由别的建筑升级带出的除外）
        /// </summary>
        public void UnlockBuilding(int point)
        {
            // Ids that some config names in unlockBuilding; those come from an upgrade, not from
            // points.
            var chained = DefDatabase<StaticBuildingConfig>.AllDefs.Where(x => !string.IsNullOrEmpty(x.unlockBuilding)).Select(x => x.unlockBuilding).ToList();
            foreach (var configs in keyValuePairs.Values)
            {
                // Only types whose lowest config is level 0 and within the points. For example,
                // with 30 points, unlockBuild 25 appears but 40 does not.
                if (configs[0].level == 0 && configs[0].unlockBuild <= point && !chained.Contains(configs[0].id))
                {
                    CreatBuilding(configs[0]);
                }
            }
        }

        public StaticBuilding Find(string type)
        {
            return staticBuildings.FirstOrDefault(x => x.GetConfig<StaticBuildingConfig>().type.Equals(type));
        }

        /// <summary>
        /// 该类型的建筑已达到这个配置的等级
        /// </summary>
        public StaticBuilding Find(StaticBuildingConfig config)
        {
            StaticBuilding building = Find(config.type);
            // A level-2 building satisfies configs of level 1 or 2, but not 3.
            if (building != null && building.level >= config.level)
            {
                return building;
            }
            return null;
        }

        public void Serialize(XmlElement rootNode)
        {
            // Buildings are wrapped in a "StaticBuildings" child rather than written directly
            // under rootNode.
            XmlElement node = Singleton<FileManager>.Instance.GetNode(rootNode, "StaticBuildings");
            if (Scribe.mode == LoadSaveMode.Load)
            {
                foreach (XmlNode n in node.ChildNodes)
                {
                    StaticBuilding building = new StaticBuilding();
                    building.Serialize(n as XmlElement);
                    staticBuildings.Add(building);
                }
            }
            else
            {
                foreach (StaticBuilding building in staticBuildings)
                {
                    building.Serialize(Singleton<FileManager>.Instance.GetNode(node, building.GetType().Name));
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            staticBuildings.Clear();
        }
        #endregion
    }
}
