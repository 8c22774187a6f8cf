/*
 * Shows the shop: a countdown of ShopManager's refreshTime minus time, and one ItemShopLabel per
 * shopList entry after every label in the grid is cleared.
 */
using TMPro;
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    /// <summary>
    /// 商店
    /// </summary>
    public class ShopPanel : UIPanel
    {
        public TMP_Text timeLabel;
        public Transform grid;
        protected override void Refresh()
        {
            base.Refresh();
            this.timeLabel.text = TimeManager.Date2StringShort(Manager.TransientSingleton<ShopManager>.CurrentInstance.refreshTime - Manager.TransientSingleton<ShopManager>.CurrentInstance.time);

            for (int i = 0; i < this.grid.childCount; i++)
            {
                this.grid.GetChild(i).GetComponent<ItemShopLabel>().Clear();
            }
            // The grid needs at least as many children as shopList has entries, since GetChild
            // throws for an index past the end.
            for (int i = 0; i < Manager.TransientSingleton<ShopManager>.CurrentInstance.shopList.Count; i++)
            {
                this.grid.GetChild(i).GetComponent<ItemShopLabel>().Show(Manager.TransientSingleton<ShopManager>.CurrentInstance.shopList[i]);
            }
        }
    }
}
