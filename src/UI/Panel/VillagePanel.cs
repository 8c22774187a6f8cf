/*
 * Shows the village tree's next level: the current and next tree icons and names, the point
 * reward, and which required buildings exist. The level-up button is enabled only when every
 * required building is found. Sure hands the tree's level-up to BuildingLevelUpCompletePanel as a
 * callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class VillagePanel : UIPanel
    {

        public TMP_Text lv1;
        public TMP_Text lv2;
        public Image icon1;
        public Image icon2;
        public TMP_Text pointLabel;

        public Transform grid;
        public Button button;

        VillageConfig villageConfig;

        bool canLevelUp;

        protected override void Init()
        {
            base.Init();
        }

        public override void Show()
        {
            // base.Show runs Refresh, which is empty here, before the fields below are filled.
            base.Show();
            canLevelUp = true;

            // The config name comes from the tree level, e.g. TreeLV 2 gives village_2.
            villageConfig = DefDatabase<VillageConfig>.GetNamed("village_" + TransientSingleton<BuildingManager>.CurrentInstance.TreeLV);
            DefDatabase<VillageConfig>.GetNamed("village_" + (TransientSingleton<BuildingManager>.CurrentInstance.TreeLV + 1));

            // Without a building list the button is hidden and the other fields are left as they
            // were.
            if (villageConfig.staticBuildingConfigs == null)
            {
                button.gameObject.SetActive(false);
                return;
            }

            StaticBuilding tree = TransientSingleton<BuildingManager>.CurrentInstance.Find("tree");
            icon1.sprite = tree.GetConfig<StaticBuildingConfig>().Icon;
            icon2.sprite = tree.NextConfig.Icon;
            lv1.text = tree.GetConfig<StaticBuildingConfig>().Name;
            lv2.text = tree.NextConfig.Name;
            pointLabel.text = "+" + villageConfig.reward.ToString();

            //建筑升级图标
            for (int i = 0; i < villageConfig.staticBuildingConfigs.Length; i++)
            {
                // grid needs at least as many children as there are required buildings.
                BuildingUnlockLabel label = grid.GetChild(i).GetComponent<BuildingUnlockLabel>();

                bool exist = TransientSingleton<BuildingManager>.CurrentInstance.Find(villageConfig.staticBuildingConfigs[i]) != null;
                label.Show(villageConfig.staticBuildingConfigs[i], exist);
                // A single missing building disables the button.
                if (!exist)
                {
                    canLevelUp = false;
                }
            }

            button.interactable = canLevelUp;
        }

        protected override void Refresh()
        {

        }

        public void Sure()
        {
            Close();
            // The tree is looked up again inside the callback, and it levels up only when the
            // complete panel invokes that callback.
            Singleton<UIManager>.Instance.GetPanel<BuildingLevelUpCompletePanel>().Show(TransientSingleton<BuildingManager>.CurrentInstance.Find("tree").NextConfig, () =>
                                                                                {
                                                                                    TransientSingleton<BuildingManager>.CurrentInstance.Find("tree").LevelUp();
                                                                                });
        }
    }
}
