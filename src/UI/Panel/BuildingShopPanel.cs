/*
 * Shows the building shop with a countdown to its next refresh. Refresh first fills grid slots
 * from the BuildShopConfig named by the "buildshop" building's level. It then overwrites the first
 * shopList.Count slots with the shop's current entries.
 */
using TMPro;
using Valvara.Manager;

namespace Valvara.UI
{
    public class BuildingShopPanel : UIPanel
    {
        public TMP_Text timeLabel;
        public UnityEngine.Transform grid;

        protected override void Refresh()
        {
            base.Refresh();

            // The remaining time is refreshTime minus the shop manager's current time.
            timeLabel.text = TimeManager.Date2StringShort(TransientSingleton<BuildingShopManager>.CurrentInstance.refreshTime - TransientSingleton<BuildingShopManager>.CurrentInstance.time);
            var config = DefDatabase<BuildShopConfig>.GetNamed(TransientSingleton<BuildingManager>.CurrentInstance.Find("buildshop").level.ToString());
            for (int i = 0; i < config.item.Length; i++)
            {
                grid.GetChild(i).GetComponent<BuildingShopLabel>().Show(config.item[i]);
            }
            // This pass runs after the config pass, so current shop entries take precedence in the
            // slots they cover.
            for (int i = 0; i < TransientSingleton<BuildingShopManager>.CurrentInstance.shopList.Count; i++)
            {
                grid.GetChild(i).GetComponent<BuildingShopLabel>().Show(TransientSingleton<BuildingShopManager>.CurrentInstance.shopList[i]);
            }
        }
    }
}
