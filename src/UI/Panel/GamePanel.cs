/*
 * Drives the main in-game HUD. Each frame, UpdateFrame reads current values from the manager
 * singletons and writes them into labels, fill sliders, sprites and indicator objects, so the
 * panel keeps no game state beyond its serialized references. Init binds three toggles to stored
 * settings once. The remaining public methods are button handlers. Most open another panel through
 * UIManager, some only when a building is in the Normal state or DirectionManager.CanWeather is
 * true, and two switch map scenes and close the info sub-panel.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class GamePanel : UIPanel
    {
        public SaveAni saveAni;
        /// <summary>
        /// Indexed by TreeLV - 1, so tree level 1 uses element 0 and TreeLV must lie between 1 and
        /// lvSprites.Length.
        /// </summary>
        public UnityEngine.Sprite[] lvSprites;
        public UnityEngine.UI.Image lvBack;
        public Image iconLabel;
        public TMP_Text pointLabel;
        public TMP_Text animalLabel;

        public Image weatherLabel;
        public Image timeSlider;
        public TMP_Text timeLabel;
        public GameObject foodEffect;
        public GameObject woodEffect;
        public GameObject stoneEffect;
        public GameObject diamondEffect;
        public TMP_Text foodLabel;
        public TMP_Text woodLabel;
        public TMP_Text stoneLabel;
        public TMP_Text diamondLabel;
        public Image foodSlider;
        public Image woodSlider;
        public Image stoneSlider;
        public Image diamondSlider;

        public InfoPanel_PartUI infoPanel;
        /// <summary>
        /// Each frame only the entry whose index equals AnimalManager.countIndex is active; all
        /// others are hidden.
        /// </summary>
        public GameObject[] animalCountLabels;
        public AutoCollection_PartUI autoCollection;
        public Toggle flyToggle;
        public Toggle fiveToggle;
        public Toggle dragCombineToggle;
        public GameObject downGroup;
        public GameObject cityButton;
        public GameObject towerButton;
        public GameObject mapButton;
        public GameObject tradeButton;
        public TMP_InputField inputField;

        public Image towerSlider;
        public GameObject towerPoint;
        public Image mapSlider;
        public GameObject mapPoint;
        public Image portSlider;
        public GameObject portPoint;
        public GameObject handButton;
        public GameObject handPoint;

        protected override void Init()
        {
            base.Init();
            // The save animation starts hidden.
            saveAni.gameObject.SetActive(false);
            // isOn is seeded before AddListener, so this initial assignment cannot reach the
            // setter; the same order is kept for the other two toggles.
            flyToggle.isOn = TransientSingleton<GameDataManager>.CurrentInstance.flyToggle;
            // The fly setting comes from GameDataManager, while the other two toggles read and
            // write SettingManager.
            flyToggle.onValueChanged.AddListener(TransientSingleton<GameDataManager>.CurrentInstance.SetFlyToggle);
            fiveToggle.isOn = Singleton<SettingManager>.Instance.fiveToggle;
            fiveToggle.onValueChanged.AddListener(Singleton<SettingManager>.Instance.SetFiveToggle);
            dragCombineToggle.isOn = Singleton<SettingManager>.Instance.dragCombineToggle;
            dragCombineToggle.onValueChanged.AddListener(Singleton<SettingManager>.Instance.SetDragCombineToggle);
            infoPanel.Close();
        }

        public override void Show()
        {
            base.Show();
            // The auto-collection part is refreshed on every Show, not in UpdateFrame.
            autoCollection.Refresh();
        }

        public override void UpdateFrame(float timeStep)
        {
            lvBack.sprite = lvSprites[TransientSingleton<BuildingManager>.CurrentInstance.TreeLV - 1];
            // downGroup and cityButton are always opposite: downGroup on the main map, cityButton
            // elsewhere.
            downGroup.SetActive(TransientSingleton<GlobalMapManager>.CurrentInstance.IsMainMap);
            cityButton.SetActive(!TransientSingleton<GlobalMapManager>.CurrentInstance.IsMainMap);
            // headIndex indexes PortraitConfig.AllDefs directly, so it must be within that list.
            iconLabel.sprite = DefDatabase<PortraitConfig>.AllDefs[TransientSingleton<GameDataManager>.CurrentInstance.headIndex].Icon;
            weatherLabel.sprite = TransientSingleton<WeatherManager>.CurrentInstance.weatherConfig.Icon;

            pointLabel.text = TransientSingleton<AnimalManager>.CurrentInstance.Point.ToString();
            animalLabel.text = TransientSingleton<AnimalManager>.CurrentInstance.animalList.Count.ToString();
            // The time-of-day value is used directly as the slider fill.
            timeSlider.fillAmount = TransientSingleton<TimeManager>.CurrentInstance.CurTimeOfDay();
            timeLabel.text = TransientSingleton<TimeManager>.CurrentInstance.ToString();

            foodLabel.text = TransientSingleton<GameDataManager>.CurrentInstance.food.ToString();
            woodLabel.text = TransientSingleton<GameDataManager>.CurrentInstance.wood.ToString();
            stoneLabel.text = TransientSingleton<GameDataManager>.CurrentInstance.stone.ToString();
            diamondLabel.text = TransientSingleton<GameDataManager>.CurrentInstance.diamond.ToString();
            foodSlider.fillAmount = TransientSingleton<GameDataManager>.CurrentInstance.FoodPer;
            woodSlider.fillAmount = TransientSingleton<GameDataManager>.CurrentInstance.WoodPer;
            stoneSlider.fillAmount = TransientSingleton<GameDataManager>.CurrentInstance.StonePer;

            infoPanel.UpdateFrame(timeStep);
            // Exactly one count label is shown when countIndex is in range; if it is out of range,
            // none is.
            for (int i = 0; i < animalCountLabels.Length; ++i)
            {
                animalCountLabels[i].SetActive(TransientSingleton<AnimalManager>.CurrentInstance.countIndex == i);
            }
            var tower = TransientSingleton<BuildingManager>.CurrentInstance.Find("tower");
            // A chained assignment gives the map and tower buttons the same interactable value,
            // true only when a "tower" building exists with level above 0.
            mapButton.GetComponent<Selectable>().interactable = towerButton.GetComponent<Selectable>().interactable = tower != null && tower.level > 0;
            var port = TransientSingleton<BuildingManager>.CurrentInstance.Find("port");
            tradeButton.GetComponent<Selectable>().interactable = port != null && port.level > 0;

            // The tower progress bar's parent is shown only while TowerManager holds an animal,
            // which also guards the division below.
            towerSlider.transform.parent.gameObject.SetActive(TransientSingleton<TowerManager>.CurrentInstance.animal != null);
            if (TransientSingleton<TowerManager>.CurrentInstance.animal != null)
            {
                // With tower_time 60 and time 15, fill = 1 - 15/60 = 0.75. The float cast makes
                // the division fractional.
                towerSlider.fillAmount = 1f - TransientSingleton<TowerManager>.CurrentInstance.time / (float)TransientSingleton<TowerManager>.CurrentInstance.animal.tower_time;
            }
            // The tower marker shows when the tower is built (level above 0) and holds no animal.
            towerPoint.SetActive(TransientSingleton<TowerManager>.CurrentInstance.animal == null && tower != null && tower.level > 0);

            // Picks the map that is not Complete and has the smallest time. FirstOrDefault yields
            // null when none qualify, which hides the bar.
            var exploringly = TransientSingleton<ExploringlyManager>.CurrentInstance.maps.Where(x => x.state != ExploringlyState.Complete).OrderBy(x => x.time).FirstOrDefault();
            if (exploringly == null)
            {
                mapSlider.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                mapSlider.transform.parent.gameObject.SetActive(true);
                mapSlider.fillAmount = exploringly.TimePer;
            }
            // The map marker shows when any map has a state other than Accept.
            mapPoint.SetActive(TransientSingleton<ExploringlyManager>.CurrentInstance.maps.Count > 0 && TransientSingleton<ExploringlyManager>.CurrentInstance.maps.Where(x => x.state != ExploringlyState.Accept).Any());

            // Same pattern as the map bar, restricted to trade ports in the Seed or Reward state.
            var tradePort = TransientSingleton<TardePortManager>.CurrentInstance.tardePorts.Where(x => x.state == TardePortState.Seed || x.state == TardePortState.Reward).OrderBy(x => x.time).FirstOrDefault();
            if (tradePort == null)
            {
                portSlider.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                portSlider.transform.parent.gameObject.SetActive(true);
                // With config.time 120 and time 30, fill = 1 - 30/120 = 0.75.
                portSlider.fillAmount = 1f - tradePort.time / (float)tradePort.config.time;
            }
            // The port marker needs at least one port in Unlock or Reward and a port building with
            // level above 0.
            portPoint.SetActive(TransientSingleton<TardePortManager>.CurrentInstance.tardePorts.Where(x => x.state == TardePortState.Unlock || x.state == TardePortState.Reward).Any() && port != null && port.level > 0);
            
            // The same condition drives both the Shake/Idle animation and handPoint on the next
            // line.
            handButton.GetComponent<Animator>().Play(TransientSingleton<DirectionManager>.CurrentInstance.CanWeather && TransientSingleton<HandBookManager>.CurrentInstance.HaveNew ? "Shake" : "Idle");
            handPoint.SetActive(TransientSingleton<DirectionManager>.CurrentInstance.CanWeather && TransientSingleton<HandBookManager>.CurrentInstance.HaveNew);
        }

        public void ShowFoodEffect()
        {
            // Layer 0 with normalizedTime 0 restarts the state from its start, so repeated calls
            // replay the effect. All four effect methods play a state named "wood" on their own
            // animator.
            foodEffect.GetComponentInChildren<Animator>().Play("wood", 0, 0f);
        }
        public void ShowWoodEffect()
        {
            woodEffect.GetComponentInChildren<Animator>().Play("wood", 0, 0f);
        }
        public void ShowStoneEffect()
        {
            stoneEffect.GetComponentInChildren<Animator>().Play("wood", 0, 0f);
        }
        public void ShowDiamondEffect()
        {
            diamondEffect.GetComponentInChildren<Animator>().Play("wood", 0, 0f);
        }

        public void HeadPanel()
        {
            Singleton<UIManager>.Instance.GetPanel<HeadPanel>().Show();
        }

        public void HandBookPanel()
        {
            Singleton<UIManager>.Instance.GetPanel<HandBookPanel>().Show();
        }

        public void ExploringlyPanel()
        {
            // The Find result is dereferenced without a check, so this handler requires a "tower"
            // building to exist. Any state other than Normal shows the localized "Upgrading..."
            // message instead.
            if (TransientSingleton<BuildingManager>.CurrentInstance.Find("tower").buildingState == BuildingState.Normal)
            {
                Singleton<UIManager>.Instance.GetPanel<ExploringlyPanel>().Show();
            }
            else
            {
                Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("Upgrading..."), null);
            }
        }

        public void VillagePanel()
        {
            Singleton<UIManager>.Instance.GetPanel<VillagePanel>().Show();
        }

        /// <summary>
        /// The four resource handlers do nothing unless CanWeather is true. Each passes its
        /// resource key string to its own dialog panel.
        /// </summary>
        public void Food()
        {
            if(TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
            {
                Singleton<UIManager>.Instance.GetPanel<ResourceFoodDialogBoxPanel>().Show("food");
            }
        }
        public void Wood()
        {
            if (TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
            {
                Singleton<UIManager>.Instance.GetPanel<ResourceWoodDialogBoxPanel>().Show("wood");
            }
        }
        public void Stone()
        {
            if (TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
            {
                Singleton<UIManager>.Instance.GetPanel<ResourceStoneDialogBoxPanel>().Show("stone");
            }
        }
        public void Gas()
        {
            if(TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
            {
                Singleton<UIManager>.Instance.GetPanel<ResourceGasDialogBoxPanel>().Show("gas");
            }
        }

        public void GM()
        {
            // Splits the input on spaces and drops empty entries, so "AddFriend  5" still yields
            // two words.
            var args = inputField.text.Split(" ".ToArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // Fewer than two words does nothing. Words after the second and unknown commands are
            // ignored.
            if (args.Length < 2) return;
            switch (args[0])
            {
                case "AddActor":
                    // Looks up an ActorConfig by the second word and passes it to
                    // BubbleManager.Creat.
                    TransientSingleton<BubbleManager>.CurrentInstance.Creat(DefDatabase<ActorConfig>.GetNamed(args[1], true));
                    break;
                case "AddFriend":
                    // int.Parse throws FormatException on a non-numeric argument.
                    TransientSingleton<TardePortManager>.CurrentInstance.AddExp(int.Parse(args[1]));
                    break;
            }
        }

        public void ClickTree()
        {
            Singleton<UIManager>.Instance.GetPanel<AnimalCombinePanel>().Show();
        }
        public void ClickDraw()
        {
            Singleton<UIManager>.Instance.GetPanel<DrawPanel>().Show();
        }
        public void ClickAnimalCount()
        {
            TransientSingleton<AnimalManager>.CurrentInstance.AddAnimalCountIndex();
        }
        public void BackCity()
        {
            // Returns to scene 0 only when UIManager.CanSystemInBagMap allows it; ClickBag below
            // switches to scene 1 with no such check.
            if (Singleton<UIManager>.Instance.CanSystemInBagMap())
            {
                TransientSingleton<GlobalMapManager>.CurrentInstance.ChangeScene(0);
                // Closes the info panel on the GamePanel instance held by UIManager rather than
                // through this.
                Singleton<UIManager>.Instance.GetPanel<GamePanel>().infoPanel.Close();
            }
        }
        public void SettingPanel()
        {
            Singleton<UIManager>.Instance.GetPanel<SettingGamePanel>().Show();
        }
        public void ClickTower()
        {
            if (TransientSingleton<BuildingManager>.CurrentInstance.Find("tower").buildingState == BuildingState.Normal)
            {
                Singleton<UIManager>.Instance.GetPanel<OverLookTowerPanel>().Show();
            }
            else
            {
                Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("Upgrading..."), null);
            }
        }
        public void ClickTrade()
        {
            // Same gate as ClickTower, but on the "port" building, which must exist.
            if (TransientSingleton<BuildingManager>.CurrentInstance.Find("port").buildingState == BuildingState.Normal)
            {
                Singleton<UIManager>.Instance.GetPanel<TardePortPanel>().Show();
            }
            else
            {
                Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("Upgrading..."), null);
            }
        }
        public void ClickHint()
        {
            Singleton<UIManager>.Instance.GetPanel<HintPanel>().Show();
        }
        public void ClickBag()
        {
            TransientSingleton<GlobalMapManager>.CurrentInstance.ChangeScene(1);
            Singleton<UIManager>.Instance.GetPanel<GamePanel>().infoPanel.Close();
        }
    }
}
