/*
 * Keeps the game's maps. GridTerrain objects are registered through AddGridTerrain, and Init wraps
 * each one in a MapManager and sorts them by terrain id. Index 0 is the main map and index 1 is
 * the bag map. ChangeScene switches the current map and tells the camera. Serialize saves or
 * restores every map.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Valvara.Manager
{
    #region 变量
    /// <summary>
    /// 地图管理器
    /// </summary>
    public class GlobalMapManager : TransientSingleton<GlobalMapManager>
    {
        /// <summary>
        /// 地图管理器
        /// </summary>
        private List<MapManager> mapManagers = new List<MapManager>();

        /// <summary>
        /// 地块
        /// </summary>
        private List<GridTerrain> gridTerrains = new List<GridTerrain>();

        /// <summary>
        /// 当前管理器
        /// </summary>
        private MapManager curMapManager;
        #endregion
        #region 功能
        /// <summary>
        /// AddGridTerrain must be called for every terrain before this runs. With no terrains,
        /// mapManagers[0] throws, and a second call appends a second set of managers because the
        /// list is not cleared.
        /// </summary>
        public void Init()
        {
            foreach (GridTerrain terrain in gridTerrains)
            {
                mapManagers.Add(new MapManager(terrain));
            }
            // After sorting, list positions follow terrain ids. Find and ChangeScene index by
            // position, so they match ids only when the ids run 0, 1, 2 … without gaps: with ids
            // 0, 1 and 3, Find(3) is out of range.
            mapManagers = mapManagers.OrderBy(x => x.terrain.id).ToList();
            curMapManager = mapManagers[0];
            // ChangeScene(0) sets the current map again and, in addition, passes it to the camera
            // manager.
            ChangeScene(0);
        }

        public void AddGridTerrain(GridTerrain gridTerrain)
        {
            gridTerrains.Add(gridTerrain);
        }

        public MapManager MainMap
        {
            get
            {
                return mapManagers[0];
            }
        }

        /// <summary>
        /// 当前管理器
        /// </summary>
        public MapManager CurMapManager
        {
            get
            {
                return curMapManager;
            }
        }

        /// <summary>
        /// 是否是主地图
        /// </summary>
        public bool IsMainMap
        {
            get
            {
                return curMapManager.terrain.id == 0;
            }
        }

        public MapManager BagMap
        {
            get
            {
                return mapManagers[1];
            }
        }

        /// <summary>
        /// 是否是背包地图
        /// </summary>
        public bool IsBagMap
        {
            get
            {
                // curMapManager is null before Init, so this reports false instead of throwing.
                if (curMapManager == null)
                {
                    return false;
                }
                return curMapManager.terrain.id == 1;
            }
        }

        /// <summary>
        /// 新游戏
        /// </summary>
        public void NewGame()
        {
            foreach (var item in mapManagers)
            {
                item.NewGame();
            }
        }

        public void HideInit()
        {
            foreach (var item in mapManagers)
            {
                item.HideInit();
            }
        }

        public MapManager Find(int id)
        {
            return mapManagers[id];
        }

        /// <summary>
        /// 区域变化
        /// </summary>
        /// <param name="id"></param>
        public void ChangeScene(int id)
        {
            this.curMapManager = mapManagers[id];
            TransientSingleton<GameCameraManager>.CurrentInstance.Change(curMapManager);
        }

        /// <summary>
        /// When loading, the i-th child element feeds the i-th map, so the saved children must be
        /// in the same id-sorted order. When saving, each map writes into a node named after its
        /// type.
        /// </summary>
        public void Serialize(XmlElement rootNode)
        {
            if (Scribe.mode == LoadSaveMode.Load)
            {
                for (int i = 0; i < mapManagers.Count; i++)
                {
                    mapManagers[i].Serialize(rootNode.ChildNodes[i] as XmlElement);
                }
            }
            else
            {
                foreach (var mapManager in mapManagers)
                {
                    mapManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, mapManager.GetType().Name));
                }
            }
        }
        #endregion
    }
}
