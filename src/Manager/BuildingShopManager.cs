/*
 * Keeps the shop's current offer list and rebuilds it from the config row for the "buildshop"
 * building's level. The rebuild happens on Init and again each time the countdown advanced by
 * TickMin runs out. Refresh clears shopList and adds one BuildingShop per unlocked item. Serialize
 * saves the countdown and every entry under a "ShopList" node, and on load it rebuilds each entry
 * from its element name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Valvara.Manager;

public class BuildingShopManager : TransientSingleton<BuildingShopManager>
{
    public readonly int refreshTime = 120;

    /// <summary>
    /// Starts equal to refreshTime, so the first TickMin call refreshes at once.
    /// </summary>
    public int time = 120;

    public List<BuildingShop> shopList = new();

    public void Init()
    {
        if(TransientSingleton<BuildingManager>.CurrentInstance.Find("buildshop") != null)
        {
            Refresh();
        }
    }

    public void TickMin()
    {
        if(TransientSingleton<BuildingManager>.CurrentInstance.Find("buildshop") != null)
        {
            // Counts up to 120 before refreshing, so a refresh happens every 121 calls: from time
            // 0, calls 1 to 120 raise it to 120 and call 121 resets it and refreshes.
            if(time < refreshTime)
            {
                time++;
                return;
            }

            time = 0;
            Refresh();
        }
    }

    public void Update(float deltaTime)
    {
    }

    public void Refresh()
    {
        var building = TransientSingleton<BuildingManager>.CurrentInstance.Find("buildshop");
        // At level 0 or below, the existing list is left untouched.
        if(building.level <= 0)
        {
            return;
        }

        shopList.Clear();
        var shopLevelConfig = DefDatabase<BuildShopConfig>.GetNamed(building.level.ToString());
        var count = shopLevelConfig.number.Value;
        // Only the first `unlock` items of the level's list are offered, each with the same count;
        // with 6 items and unlock 4, four entries are added.
        for(var i = 0; i < Mathf.Min(shopLevelConfig.item.Length, shopLevelConfig.unlock); i++)
        {
            shopList.Add(new BuildingShop(shopLevelConfig.item[i], count));
        }
    }

    public void Serialize(XmlElement rootNode)
    {
        Scribe.SerializeInt(rootNode, "time", ref time);
        var node = FileManager.Instance.GetNode(rootNode, "ShopList");
        if(Scribe.mode == LoadSaveMode.Load)
        {
            foreach(XmlNode n in node.ChildNodes)
            {
                // The element name must name a BuildingShop type in Valvara.Manager, and loaded
                // entries are appended to shopList.
                var building = System.Activator.CreateInstance(System.Type.GetType("Valvara.Manager." + n.Name)) as BuildingShop;
                shopList.Add(building);
                building.Serialize(n as XmlElement);
            }
        }
        else
        {
            foreach(var building in shopList)
            {
                // Each entry is written under an element named after its runtime type, which is
                // what the load branch reads back.
                building.Serialize(FileManager.Instance.GetNode(node, building.GetType().Name));
            }
        }
    }
}
