/*
 * Fills an info popup for a selected Thing or ActorConfig and routes the popup's buttons to
 * actions on it. Show(Thing) turns every optional widget off, then enables the ones that fit a
 * building, an actor or an animal, using the map state and the basement or ballhouse levels.
 * UpdateFrame keeps the progress bars and animal power current while a live Model is shown. The
 * button handlers all act on the stored model, and most close the popup before acting.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class InfoPanel_PartUI : PartUI
    {
        public Image timePro;
        public Image timePro2;
        public GameObject disenable;
        public GameObject[] bubbles;
        public Sprite[] sprites;
        public Sprite[] spriteSaves;
        public Sprite[] spriteUnSaves;
        public Image lvBack;
        public TMP_Text lvLabel;
        public TMP_Text nameLabel;
        public TMP_Text desLabel;
        public GameObject animalPointLabel;
        public GameObject animalPowerLabel;

        public Sprite[] locks;
        public Image lockLabel;

        public Button drawButton;
        public Button deleteButton;
        public Button lockButton;
        public Button unSaveButton;
        public Button saveButton;
        public Button handButton;
        public Button panelButton;
        public Button lvButton;

        /// <summary>
        /// The thing on display, read by every handler. It is null after Show(ActorConfig), and
        /// UpdateFrame then does nothing.
        /// </summary>
        private Thing model;

        public void Show(Thing model)
        {
            // Only bubbles that fit the actor's config are turned back on below, so all are hidden
            // first.
            for (int i = 0; i < bubbles.Length; i++)
                bubbles[i].SetActive(false);
            base.Show();

            this.model = model;

            // Every optional widget starts hidden so a thing shown earlier cannot leave its
            // buttons visible. Each branch only enables what applies.
            lvBack.gameObject.SetActive(false);
            animalPointLabel.SetActive(false);
            animalPowerLabel.SetActive(false);
            drawButton.gameObject.SetActive(false);
            deleteButton.gameObject.SetActive(false);
            lockButton.gameObject.SetActive(false);
            unSaveButton.gameObject.SetActive(false);
            saveButton.gameObject.SetActive(false);
            handButton.gameObject.SetActive(false);
            panelButton.gameObject.SetActive(false);
            lvButton.gameObject.SetActive(false);

            if (model is StaticBuilding)
            {
                lvLabel.text = ((StaticBuilding)model).level.ToString();

                panelButton.gameObject.SetActive(true);

                // The level-up button appears only while a next config exists.
                lvButton.gameObject.SetActive(((StaticBuilding)model).NextConfig != null);

                nameLabel.text = model.GetConfig<Config>().Name;
                desLabel.text = model.GetConfig<Config>().Des;

                if (model.GetConfig<StaticBuildingConfig>().type.Equals("tree"))
                    drawButton.gameObject.SetActive(true);

                // Picks the panel button icon from sprites[0..7] by building type. A type not
                // listed leaves whatever sprite the button already had.
                switch (model.GetConfig<StaticBuildingConfig>().type)
                {
                    case "tree":
                        panelButton.transform.GetChild(0).GetComponent<Image>().sprite = sprites[0];
                        break;
                    case "port":
                        panelButton.transform.GetChild(0).GetComponent<Image>().sprite = sprites[1];
                        break;
                    case "ballhouse":
                        panelButton.transform.GetChild(0).GetComponent<Image>().sprite = sprites[2];
                        break;
                    case "tower":
                        panelButton.transform.GetChild(0).GetComponent<Image>().sprite = sprites[3];
                        break;
                    case "buildshop":
                        panelButton.transform.GetChild(0).GetComponent<Image>().sprite = sprites[4];
                        break;
                    case "itemshop":
                        panelButton.transform.GetChild(0).GetComponent<Image>().sprite = sprites[5];
                        break;
                    case "museum":
                        panelButton.transform.GetChild(0).GetComponent<Image>().sprite = sprites[6];
                        break;
                    case "basement":
                        panelButton.transform.GetChild(0).GetComponent<Image>().sprite = sprites[7];
                        break;
                }
            }
            else
            {
                lvBack.gameObject.SetActive(true);


                if (model is Actor)
                {
                    // Bubble 0 is for actors with no combine value, and bubble 4 for those with
                    // one.
                    if (string.IsNullOrEmpty(model.GetConfig<ActorConfig>().combine))
                        bubbles[0].SetActive(true);
                    else
                        bubbles[4].SetActive(true);

                    if (model.GetConfig<ActorConfig>().autoProduction_num != 0)
                    {
                        bubbles[1].SetActive(true);
                        timePro.fillAmount = ((Actor)model).actorSpawn.AutoProductionPer;
                    }

                    // Auto and use production share bubble 1 and timePro. When both counts are
                    // nonzero, the use-time fraction wins because it is written second.
                    if (model.GetConfig<ActorConfig>().useProduction_num != 0)
                    {
                        bubbles[1].SetActive(true);
                        timePro.fillAmount = ((Actor)model).actorUsed.UseTimePer;
                    }

                    if (model.GetConfig<ActorConfig>().separate_num != 0)
                    {
                        bubbles[2].SetActive(true);
                        // The disenable overlay shows while the actor cannot separate yet.
                        disenable.SetActive(!((Actor)model).actorSpawn.CanSeparate());
                        timePro2.fillAmount = ((Actor)model).actorSpawn.SeparatePer;
                    }
                    if (model.GetConfig<ActorConfig>().production_num != 0)
                    {
                        bubbles[3].SetActive(true);
                    }

                    // The quality number is appended to the path. For example, quality 3 loads
                    // "Textures/Icon/itemlevel_3".
                    lvBack.sprite = ResourceUtil.Load<Sprite>("Textures/Icon/itemlevel_" + model.GetConfig<ActorConfig>().quality);
                    lvLabel.text = model.GetConfig<ActorConfig>().level.ToString();
                    if (GlobalMapManager.CurrentInstance.IsMainMap)
                        lockButton.gameObject.SetActive(model.GetConfig<ActorConfig>().lockItem);


                    // Actors whose combine starts with "animal" are saved to the ballhouse, which
                    // must exist with a level above 0. Others go to the basement and need it at a
                    // level above 0. A locked non-animal actor keeps the save button hidden from
                    // the reset above.
                    if (model.GetConfig<ActorConfig>().combine.StartsWith("animal"))
                    {
                        saveButton.gameObject.SetActive(
                            GlobalMapManager.CurrentInstance.IsMainMap &&
                            model.GetConfig<ActorConfig>().saveItem && 
                            !((Actor)model).isLock &&
                            BuildingManager.CurrentInstance.Find("ballhouse") != null &&
                            BuildingManager.CurrentInstance.Find("ballhouse").level > 0);
    
                        saveButton.transform.GetChild(0).GetComponent<Image>().sprite = spriteSaves[1];
                    }
                    else
                    {
                        if (!((Actor)model).isLock)
                        {
                            saveButton.gameObject.SetActive(
                            GlobalMapManager.CurrentInstance.IsMainMap &&
                            model.GetConfig<ActorConfig>().saveItem && 
                            !((Actor)model).isLock &&
                            BuildingManager.CurrentInstance.Find("basement") != null &&
                            BuildingManager.CurrentInstance.Find("basement").level > 0);
                            saveButton.transform.GetChild(0).GetComponent<Image>().sprite = spriteSaves[0];
                        }
                    }

                    handButton.gameObject.SetActive(!string.IsNullOrEmpty(model.GetConfig<ActorConfig>().handbook));
                    // locks[1] marks a locked actor and locks[0] an unlocked one.
                    lockLabel.sprite = locks[((Actor)model).isLock ? 1 : 0];

                    deleteButton.gameObject.SetActive(true);
                }
                else if (model is Animal)
                {
                    lvBack.sprite = ResourceUtil.Load<Sprite>("Textures/Icon/itemlevel_" + model.GetConfig<AnimalConfig>().quality);
                    lvLabel.text = model.GetConfig<AnimalConfig>().level.ToString();

                    // Animals cannot be deleted. Power is shown as current over maximum, for
                    // example 3 and 10 give "3/10".
                    deleteButton.gameObject.SetActive(false);
                    animalPointLabel.SetActive(true);
                    animalPowerLabel.SetActive(true);
                    animalPointLabel.GetComponentInChildren<TMP_Text>().text = model.GetConfig<AnimalConfig>().point.ToString();
                    animalPowerLabel.GetComponentInChildren<TMP_Text>().text = ((Animal)model).power + "/" + model.GetConfig<AnimalConfig>().power.ToString();

                    handButton.gameObject.SetActive(true);
                }

                nameLabel.text = model.GetConfig<Config>().Name;
                desLabel.text = model.GetConfig<Config>().Des;

                // Every Selectable in the popup is enabled only while CanWeather holds. This
                // covers actors and animals but not buildings.
                foreach (Selectable son in GetComponentsInChildren<Selectable>())
                    son.enabled = DirectionManager.CurrentInstance.CanWeather;
            }


            // On the bag map the unsave icon follows the same "animal" prefix rule. The config is
            // read as an ActorConfig here.
            if (GlobalMapManager.CurrentInstance.IsBagMap)
            {
                unSaveButton.gameObject.SetActive(true);

                if (model.GetConfig<ActorConfig>().combine.StartsWith("animal"))
                    unSaveButton.transform.GetChild(0).GetComponent<Image>().sprite = spriteUnSaves[1];
                else
                    unSaveButton.transform.GetChild(0).GetComponent<Image>().sprite = spriteUnSaves[0];
            }
        }



        /// <summary>
        /// Shows a config with no placed thing behind it. model is nulled so UpdateFrame stays
        /// idle, and the animal labels and most action buttons are hidden.
        /// </summary>
        public void Show(ActorConfig actorConfig)
        {
            Show();

            this.model = null;

            animalPointLabel.SetActive(false);
            animalPowerLabel.SetActive(false);

            drawButton.gameObject.SetActive(false);
            deleteButton.gameObject.SetActive(false);
            lockButton.gameObject.SetActive(false);
            saveButton.gameObject.SetActive(false);
            panelButton.gameObject.SetActive(false);
            lvButton.gameObject.SetActive(false);

            lvLabel.text = actorConfig.level.ToString();
            nameLabel.text = actorConfig.Name;
            desLabel.text = actorConfig.Des;

            foreach (Selectable son in GetComponentsInChildren<Selectable>())
                son.enabled = DirectionManager.CurrentInstance.CanWeather;

        }

        public void UpdateFrame(float timeStep)
        {
            // Only a Model that has not been destroyed is updated.
            if ((model == null) || !(model is Model) || ((Model)model).destory)
                return;

            if (model is Animal)
            {
                animalPowerLabel.GetComponentInChildren<TMP_Text>().text = ((Animal)model).power + "/" + model.GetConfig<AnimalConfig>().power.ToString();
                return;
            }

            if (model is Actor)
            {
                // Same progress logic as Show: use time overrides auto production on the shared
                // bar when both apply.
                if (model.GetConfig<ActorConfig>().autoProduction_num != 0)
                {
                    bubbles[1].SetActive(true);
                    timePro.fillAmount = ((Actor)model).actorSpawn.AutoProductionPer;
                }


                if (model.GetConfig<ActorConfig>().useProduction_num != 0)
                {
                    bubbles[1].SetActive(true);
                    timePro.fillAmount = ((Actor)model).actorUsed.UseTimePer;
                }


                if (model.GetConfig<ActorConfig>().separate_num != 0)
                {
                    bubbles[2].SetActive(true);
                    disenable.SetActive(!((Actor)model).actorSpawn.CanSeparate());
                    timePro2.fillAmount = ((Actor)model).actorSpawn.SeparatePer;
                }
            }
        }

        public void Draw()
        {
            Close();
            Singleton<UIManager>.Instance.GetPanel<DrawPanel>().Show();
        }

        /// <summary>
        /// The popup closes first. Level 5 and above asks for confirmation through the
        /// "AreYouDelete" dialog, and the deletion runs only on Yes. For example, a level 4 actor
        /// is destroyed at once.
        /// </summary>
        public void Delete()
        {
            Close();
            if (model.GetConfig<ActorConfig>().level >= 5)
                Singleton<UIManager>.Instance.GetPanel<DialogBoxPanel>().Show("", "AreYouDelete", "Yes", () =>
                {
                    if (model is Model)
                        ((Model)model).Destory();
                }, "No", null);

            else if (model is Model)
                ((Model)model).Destory();
        }

        /// <summary>
        /// Toggles the lock, then updates the icon, the area colour and the save button, and shows
        /// a message. Locking always hides save, and unlocking re-evaluates it.
        /// </summary>
        public void Lock()
        {
            ((Actor)model).isLock = !((Actor)model).isLock;
            lockLabel.sprite = locks[((Actor)model).isLock ? 1 : 0];

            ((Actor)model).RefreshAreaColor();

            if (((Actor)model).isLock)
                saveButton.gameObject.SetActive(false);
            else
            {
                if (model.GetConfig<ActorConfig>().combine.StartsWith("animal"))
                    saveButton.gameObject.SetActive(
                   GlobalMapManager.CurrentInstance.IsMainMap &&
                   model.GetConfig<ActorConfig>().saveItem && !((Actor)model).isLock &&
                   BuildingManager.CurrentInstance.Find("ballhouse") != null && BuildingManager.CurrentInstance.Find("ballhouse").level > 0);
                else if (!((Actor)model).isLock)
                    saveButton.gameObject.SetActive(
                   GlobalMapManager.CurrentInstance.IsMainMap && model.GetConfig<ActorConfig>().saveItem && !((Actor)model).isLock &&
                   BuildingManager.CurrentInstance.Find("basement") != null && !(BuildingManager.CurrentInstance.Find("basement").GetConfig<StaticBuildingConfig>().unlockBuild > AnimalManager.CurrentInstance.Point));
            }

            // "lockitem1" is shown after locking and "lockitem2" after unlocking.
            Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(((Actor)model).isLock ? StringList.Get("lockitem1") : StringList.Get("lockitem2"));
        }

        public void Panel()
        {
            Close();

            // Only buildings open anything. The basement switches to scene 1, and every other
            // building opens its own panel through ThingCom_Building.
            if (model is StaticBuilding)
            {
                if (model.GetConfig<StaticBuildingConfig>().type.Equals("basement"))
                {
                    GlobalMapManager.CurrentInstance.ChangeScene(1);
                }
                else
                    ((StaticBuilding)model).model.GetComponent<ThingCom_Building>().ShowPanel();
            }

        }

        public void LevelUp()
        {
            Close();

            // Tree level-ups go through VillagePanel, and every other building through
            // BuilidngLevelUpPanel.
            if (model.GetConfig<StaticBuildingConfig>().type.Equals("tree"))
            {
                Singleton<UIManager>.Instance.GetPanel<VillagePanel>().Show();
            }
            else
            {
                Singleton<UIManager>.Instance.GetPanel<BuilidngLevelUpPanel>().Show(model as StaticBuilding);
            }
        }


        public void Bag()
        {
            ((Actor)model).ToBag();
            // After moving the actor to the bag, GamePanel's info panel is closed.
            Singleton<UIManager>.Instance.GetPanel<GamePanel>().infoPanel.Close();
        }

        public void UnSave()
        {
            ((Actor)model).ToMap();
        }

        /// <summary>
        /// Opens the handbook entry for the shown thing's ModelConfig.
        /// </summary>
        public void Map()
        {
            Singleton<UIManager>.Instance.GetPanel<HandBook2Panel>().Show(model.GetConfig<ModelConfig>());
        }
    }
}
