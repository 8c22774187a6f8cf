/*
 * Holds the active expeditions, capped by the tower building's limitMap, and forwards minute ticks
 * to each of them. Expeditions are removed when deleted or completed. Save data is a "mapsData"
 * node with one child per expedition. Loading reads those children in, and CrossReference then
 * runs each expedition's second phase.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Valvara.UI;

namespace Valvara.Manager;

public class ExploringlyManager : TransientSingleton<ExploringlyManager>
{
    public List<Exploringly> maps = new();

    public void AddMap(string mapId)
    {
        // At the cap the request is ignored; each added map counts once toward the find
        // achievement.
        if(maps.Count < MaxCount)
        {
            maps.Add(new Exploringly(mapId));
            TransientSingleton<AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Find>();
        }
    }

    public void DeleteMap(Exploringly exploringly)
    {
        exploringly.Destory();
        maps.Remove(exploringly);
        UIManager.Instance.GetPanel<ExploringlyPanel>().NeedRefresh();
    }

    /// <summary>
    /// 删除地图 显示处理所有 如果玩家正在操作界面可以同时销毁
    /// </summary>
    /// <param name="exploringly"></param>
    public void CompleteMap(Exploringly exploringly)
    {
        // The panel receives the removed expedition, which still holds its map and animal configs.
        DeleteMap(exploringly);
        UIManager.Instance.GetPanel<CompleteExplorePanel>().Show(exploringly);
        TransientSingleton<AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Explore>();
    }

    public void Update(float deltaTime)
    {
    }

    public void TickMin()
    {
        foreach(var exploringly in maps)
        {
            exploringly.TickMin();
        }
    }

    public bool HaveAnimal(Animal animal)
    {
        return maps.Any(map => map.HaveAnimal(animal));
    }

    /// <summary>
    /// Read from the tower's config on every access, not cached.
    /// </summary>
    public int MaxCount => TransientSingleton<BuildingManager>.CurrentInstance.Find("tower").GetConfig<StaticBuildingConfig>().limitMap;

    public bool CanGo => maps.Count < MaxCount;

    public void Serialize(XmlElement rootNode)
    {
        // A null root is skipped on both save and load.
        if(rootNode == null)
        {
            return;
        }

        var node = FileManager.Instance.GetNode(rootNode, "mapsData");
        if(Scribe.mode == LoadSaveMode.Load)
        {
            foreach(XmlNode n in node.ChildNodes)
            {
                // Saved entries beyond the current cap are not loaded.
                if(maps.Count < MaxCount)
                {
                    var exploringly = new Exploringly();
                    maps.Add(exploringly);
                    exploringly.Serialize(n as XmlElement);
                }
            }
        }
        else
        {
            foreach(var exploringly in maps)
            {
                exploringly.Serialize(FileManager.Instance.GetNode(node, exploringly.GetType().Name));
            }
        }
    }

    /// <summary>
    /// 读档第二阶段
    /// </summary>
    public void CrossReference()
    {
        foreach(var exploringly in maps)
        {
            exploringly.CrossReference();
        }
    }
}
