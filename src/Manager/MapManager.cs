/*
 * Holds a map's terrain and A* grid and tracks two progress counters, one for unlocked terrain
 * areas and one for unlocked buildings. NewGame spawns actors from the terrain's initial children;
 * Unlock and UnlockBuilding advance the counters and push them to the terrain; GetCanUnlock and
 * TestBuildingUnlock compare the animal manager's points with unlock labels. Serialize stores the
 * grid and both counters and, on load, re-hides the areas already unlocked.
 */
using System.Xml;
using Valvara.Util;
using Valvara.UI;

namespace Valvara.Manager
{
    public class MapManager
    {
        /// <summary>
        /// Number of unlockGrid children already unlocked; the child at this index is the next
        /// candidate.
        /// </summary>
        private int unlockIndex;
        private int unlockBuildingIndex;
        public AstarClass.AstarPath astarPath;
        public GridTerrain terrain;
        private GridTerrain gridTerrain;
        //地图大小
        public int mapSize = 50;
        /// <summary>
        /// The mapSize initializer runs before this body, so the A* grid is built with size 50.
        /// </summary>
        public MapManager(GridTerrain terrain)
        {
            this.terrain = terrain;
            astarPath = new AstarClass.AstarPath(mapSize, this);
        }

        public void NewGame()
        {
            astarPath.NewGame();
            if (terrain.initGrid != null)
            {
                for (int i = 0; i < terrain.initGrid.childCount; i++)
                {
                    var thing = terrain.initGrid.GetChild(i);
                    // Actor configs are looked up by the placed object's name, and the spawn node
                    // comes from its world position.
                    var actorConfig = DefDatabase<ActorConfig>.GetNamed(thing.name);
                    var node = astarPath.GetNode(thing.position);
                    // Objects carrying ThingCom_UnlockItem pass its sun value to the new actor;
                    // others pass 0.
                    if (thing.GetComponent<ThingCom_UnlockItem>() != null)
                    {
                        TransientSingleton<ActorManager>.CurrentInstance.CreatActor(actorConfig, node, this, thing.GetComponent<ThingCom_UnlockItem>().sun);
                    }
                    else
                    {
                        TransientSingleton<ActorManager>.CurrentInstance.CreatActor(actorConfig, node, this, 0);
                    }
                }
            }
            terrain.UpdateUnlock(unlockIndex);
            terrain.UpdateBuildingUnlock(unlockBuildingIndex);
        }

        public void Unlock(UnlockType unlockType)
        {
            Singleton<AudioManager>.Instance.Play(Singleton<MusicManager>.Instance.GetSound("huoshan"));
            // The A* grid is unlocked with the index from before the increment, then the terrain
            // is shown the new count.
            astarPath.Unlock(unlockIndex, unlockType);

            unlockIndex++;
            terrain.UpdateUnlock(unlockIndex);
            TransientSingleton<DirectionManager>.CurrentInstance.Next("Unlock");
        }

        public UnityEngine.Transform GetCanUnlock()
        {
            // The && stops before GetChild once every area is unlocked; otherwise the label's lv
            // must not exceed the current Point. Returns null when either test fails.
            if (unlockIndex < terrain.unlockGrid.childCount && TransientSingleton<AnimalManager>.CurrentInstance.Point >= terrain.unlockGrid.GetChild(unlockIndex).Find("UnlockLabel").GetComponent<ThingCom_UnlockLabel>().lv)
            {
                return terrain.unlockGrid.GetChild(unlockIndex).Find("UnlockLabel").transform;
            }
            return null;
        }

        public void UnlockBuilding()
        {
            Singleton<AudioManager>.Instance.Play(Singleton<MusicManager>.Instance.GetSound("huoshan"));

            TransientSingleton<BuildingManager>.CurrentInstance.UnlockBuilding(TransientSingleton<AnimalManager>.CurrentInstance.Point);
            unlockBuildingIndex++;
            terrain.UpdateBuildingUnlock(unlockBuildingIndex);
            // The counter reaches 1 only on the first building unlock, which also creates the
            // itemshop_0 building.
            if (unlockBuildingIndex == 1)
            {
                //第一次解锁商店
                TransientSingleton<BuildingManager>.CurrentInstance.CreatBuilding(DefDatabase<StaticBuildingConfig>.GetNamed("itemshop_0"));
            }
            else
            {
                UnityEngine.Debug.Log(unlockBuildingIndex);
            }
        }

        public void TestBuildingUnlock(int point)
        {
            if (unlockBuildingIndex < terrain.unlockBuildingGrid.childCount)
            {
                // Scans from the next locked building, skips children with no UnlockLabel, and
                // stops at the first label whose TryUnlock accepts the points.
                for (int i = unlockBuildingIndex; i < terrain.unlockBuildingGrid.childCount; i++)
                {
                    if (terrain.unlockBuildingGrid.GetChild(i).Find("UnlockLabel") == null)
                        continue;
                    if (terrain.unlockBuildingGrid.GetChild(i).Find("UnlockLabel").GetComponent<ThingCom_UnlockLabel>().TryUnlock(point))
                    {
                        break;
                    }
                }
            }
        }

        public void HideInit()
        {
            if (terrain.initGrid != null)
            {
                terrain.initGrid.gameObject.SetActive(false);
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            var node = Singleton<FileManager>.Instance.GetNode(rootNode, astarPath.GetType().Name);
            astarPath.Serialize(node);
            Scribe.SerializeInt(rootNode, "unlockIndex", ref unlockIndex);
            if (Scribe.mode == LoadSaveMode.Load)
            {
                // Loaded counts are used as child indices, so they must not exceed the grids'
                // child counts; already unlocked children are hidden before the terrain is
                // refreshed.
                for (int i = 0; i < unlockIndex; i++)
                {
                    terrain.unlockGrid.GetChild(i).gameObject.SetActive(false);
                }
                terrain.UpdateUnlock(unlockIndex);
            }
            Scribe.SerializeInt(rootNode, "unlockBuildingIndex", ref unlockBuildingIndex);
            if (Scribe.mode == LoadSaveMode.Load)
            {
                for (int i = 0; i < unlockBuildingIndex; i++)
                {
                    terrain.unlockBuildingGrid.GetChild(i).gameObject.SetActive(false);
                }
                terrain.UpdateBuildingUnlock(unlockBuildingIndex);
            }
        }
    }
}
