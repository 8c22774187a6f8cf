/*
 * Upgrade dialog for a static building. Show compares the current and next configs and counts the
 * matching special actors on the map. It also checks that the unlockVillage building exists and
 * compares food, wood and stone stock against each cost entry. Any shortfall clears can, and the
 * confirm button is interactable only when every check passes. Sure consumes the special actors
 * and resources and calls ConstructionLevelUp unless the building is busy; it reuses the
 * needSpecial list built in Show, so Show must come first.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class BuilidngLevelUpPanel : UIPanel
    {
        /// <summary>
        /// Indexed by resource: 0 food, 1 wood, 2 stone.
        /// </summary>
        public Sprite[] sprites;
        public TMP_Text lv1;
        public TMP_Text lv2;
        public Image icon1;
        public Image icon2;

        public TMP_Text needItemNameLabel;
        public Image needItemNameIcon;
        public GameObject needItemFull;
        /// <summary>
        /// Cost slots; entry i of the config's need array fills slot i.
        /// </summary>
        public GameObject[] costList;

        public Image treeIconLabel;
        public GameObject treeFullLabel;
        public TMP_Text treeNameLabel;
        public Button button;
        StaticBuilding model;
        /// <summary>
        /// The matching actors are collected in Show and consumed in Sure.
        /// </summary>
        List<Actor> needSpecial;
        /// <summary>
        /// Reset to true on each Show; every failed requirement sets it false.
        /// </summary>
        bool can;

        public void Show(StaticBuilding model)
        {
            this.model = model;
            Show();
            can = true;
            icon1.sprite = model.GetConfig<StaticBuildingConfig>().Icon;
            icon2.sprite = model.NextConfig.Icon;
            lv1.text = model.GetConfig<StaticBuildingConfig>().Name;
            lv2.text = model.NextConfig.Name;
            // Only actors that are neither NeedSun nor beCarry count, matched by config id against
            // needSpecial.id.
            needSpecial = TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => !x.NeedSun && !x.beCarry && x.GetConfig<Config>().id.Equals(model.GetConfig<StaticBuildingConfig>().needSpecial.id)).ToList();
            needItemNameIcon.sprite = DefDatabase<ActorConfig>.GetNamed(model.GetConfig<StaticBuildingConfig>().needSpecial.id).Icon;
            needItemNameLabel.text = DefDatabase<ActorConfig>.GetNamed(model.GetConfig<StaticBuildingConfig>().needSpecial.id).Name + " " + needSpecial.Count + "/" + model.GetConfig<StaticBuildingConfig>().needSpecial.count;
            
            // The full marker shows when the count reaches the requirement, e.g. 3/2 or 2/2.
            needItemFull.SetActive(needSpecial.Count >= model.GetConfig<StaticBuildingConfig>().needSpecial.count);

            #region 资源
            for (int i = 0; i < costList.Length; i++)
            {
                costList[i].SetActive(false);
            }
            // The building named by unlockVillage must already exist for the upgrade;
            // treeFullLabel shows whether it does.
            var buildingConfig = DefDatabase<StaticBuildingConfig>.GetNamed(model.GetConfig<StaticBuildingConfig>().unlockVillage);
            treeIconLabel.sprite = buildingConfig.Icon;
            treeNameLabel.text = buildingConfig.Name;
            treeFullLabel.SetActive(TransientSingleton<BuildingManager>.CurrentInstance.Find(buildingConfig) != null);
            if (TransientSingleton<BuildingManager>.CurrentInstance.Find(buildingConfig) == null)
            {
                can = false;
            }
            if (needSpecial.Count < model.GetConfig<StaticBuildingConfig>().needSpecial.count)
            {
                can = false;
            }

            // A need id other than food, wood or stone still activates its slot but leaves the
            // sprite and text untouched and does not affect can.
            for (int i = 0; i < model.GetConfig<StaticBuildingConfig>().need.Length; i++)
            {
                costList[i].SetActive(true);
                var item = model.GetConfig<StaticBuildingConfig>().need[i];
                switch (item.id)
                {
                    case "food":
                        costList[i].GetComponent<Image>().sprite = sprites[0];
                        // Green when stock covers the cost, red otherwise; for example, food 40
                        // against a cost of 50 shows a red "40" followed by "/50" and disables the
                        // button.
                        costList[i].transform.Find("Text (TMP)").GetComponent<TMP_Text>().text = (TransientSingleton<GameDataManager>.CurrentInstance.food >= item.count ? "<color=#00FF07>" : "<color=#FF0000>") + TransientSingleton<GameDataManager>.CurrentInstance.food + "</color>/" + item.count;
                        if (TransientSingleton<GameDataManager>.CurrentInstance.food < item.count)
                        {
                            can = false;
                        }
                        break;
                    case "wood":
                        costList[i].GetComponent<Image>().sprite = sprites[1];
                        costList[i].transform.Find("Text (TMP)").GetComponent<TMP_Text>().text = (TransientSingleton<GameDataManager>.CurrentInstance.wood < item.count ? "<color=#FF0000>" : "<color=#00FF07>") + TransientSingleton<GameDataManager>.CurrentInstance.wood + "</color>/" + item.count;
                        if (TransientSingleton<GameDataManager>.CurrentInstance.wood < item.count)
                        {
                            can = false;
                        }
                        break;
                    case "stone":
                        costList[i].GetComponent<Image>().sprite = sprites[2];
                        costList[i].transform.Find("Text (TMP)").GetComponent<TMP_Text>().text = (TransientSingleton<GameDataManager>.CurrentInstance.stone < item.count ? "<color=#FF0000>" : "<color=#00FF07>") + TransientSingleton<GameDataManager>.CurrentInstance.stone + "</color>/" + item.count;
                        if (TransientSingleton<GameDataManager>.CurrentInstance.stone < item.count)
                        {
                            can = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            #endregion
            button.interactable = can;
        }

        public void Sure()
        {
            // The busy check comes before any payment, so nothing is spent when the building is
            // busy.
            if (model.Busy)
            {
                Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("Building Busy"));
                return;
            }
            // Destroys the first needSpecial.count actors from the list gathered in Show.
            for (int i = 0; i < model.GetConfig<StaticBuildingConfig>().needSpecial.count; i++)
            {
                needSpecial[i].Destory();
            }
            for (int i = 0; i < model.GetConfig<StaticBuildingConfig>().need.Length; i++)
            {
                var item = model.GetConfig<StaticBuildingConfig>().need[i];
                switch (item.id)
                {
                    case "food":
                        // Costs are deducted by adding negative amounts; only food, wood and stone
                        // are charged.
                        TransientSingleton<GameDataManager>.CurrentInstance.AddFood(-item.count);
                        break;
                    case "wood":
                        TransientSingleton<GameDataManager>.CurrentInstance.AddWood(-item.count);
                        break;
                    case "stone":
                        TransientSingleton<GameDataManager>.CurrentInstance.AddStone(-item.count);
                        break;
                    default:
                        break;
                }
            }
            // The level-up happens only after payment, then the panel closes.
            model.ConstructionLevelUp();
            Close();
        }
    }
}
