/*
 * Sets up an exploring trip. Show takes the Exploringly, clears the chosen animals and groups
 * CanTower animals by type; Refresh fills in the map name, reward icons, slot count and type
 * filters. Picking an animal button calls SelectAnimal, and the chosen list drives both the
 * candidate grid through RefreshType and the chosen row through RefreshSelectAnimal. StartWork
 * hands the list to the Exploringly once the point total and animal count meet the map's needs.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Util;
using Valvara.Manager;

namespace Valvara.UI
{
    /// <summary>
    /// 放养
    /// </summary>
    public class TickGrassPanel : UIPanel
    {

        public TMP_Text nameLabel;
        public Image[] rewards;
        public Image specialRewards;
        public TMP_Text pointLabel;
        public TMP_Text bagLabel;

        public Transform animalSelectGrid;
        /// <summary>
        /// 上场的动物
        /// </summary>
        private List<Animal> animals = new List<Animal>();
        public AnimalButtonLabel[] animalButtonLabels;

        public Transform animalTypeGrid;
        /// <summary>
        /// 动物种类
        /// </summary>
        Dictionary<string, List<Animal>> keyValuePairs = new Dictionary<string, List<Animal>>();
        public Transform animalGrid;
        public TMP_Text timeLabel;

        private Exploringly exploringly;
        public void Show(Exploringly exploringly)
        {
            this.exploringly = exploringly;
            this.animals.Clear();

            this.selectType = "All";
            // Only the keys are used, to build one filter label per type; the GroupBy key and the
            // ToDictionary key are the same type value.
            this.keyValuePairs = Manager.TransientSingleton<AnimalManager>.CurrentInstance.animalList.Where(x => x.CanTower).GroupBy(x => x.GetConfig<AnimalConfig>().type).ToDictionary(x => x.First().GetConfig<AnimalConfig>().type, y => y.ToList());

            base.Show();
        }

        protected override void Refresh()
        {
            base.Refresh();
            MapConfig map = Manager.DefDatabase<MapConfig>.GetNamed(exploringly.map);
            this.nameLabel.text = map.Name;
            for (int i = 0; i < this.rewards.Length; i++)
            {
                this.rewards[i].gameObject.SetActive(false);
            }
            // Reward icons are filled from the front, so rewards must have at least as many images
            // as map.produce has names.
            for (int i = 0; i < map.produce.Length; i++)
            {
                this.rewards[i].gameObject.SetActive(true);
                this.rewards[i].sprite = Manager.DefDatabase<ActorConfig>.GetNamed(map.produce[i]).Icon;
            }
            if (map.special == null)
            {
                this.specialRewards.gameObject.SetActive(false);
            }
            else
            {
                this.specialRewards.gameObject.SetActive(true);
                this.specialRewards.sprite = Manager.DefDatabase<ActorConfig>.GetNamed(map.special.id).Icon;
            }

            for (int i = 0; i < this.animalSelectGrid.childCount; i++)
            {
                this.animalSelectGrid.GetChild(i).gameObject.SetActive(false);
            }
            // map.number slots are shown, so the grid must have at least that many children.
            for (int i = 0; i < map.number; i++)
            {
                animalSelectGrid.GetChild(i).gameObject.SetActive(true);
            }
            this.RefreshSelectAnimal();

            for (int i = 0; i < this.animalTypeGrid.childCount; i++)
            {
                this.animalTypeGrid.GetChild(i).gameObject.SetActive(false);
            }
            List<string> keys = this.keyValuePairs.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                // Each type label gets SelectType as its callback, which sets the filter and
                // redraws only the candidate grid.
                Manager.Singleton<UIManager>.Instance.GetLabel<AnimalTypeLabel>(this.animalTypeGrid).Show(keys[i], this.SelectType);
            }
            this.RefreshType();

            timeLabel.text = map.time.ToString();
        }

        public void SelectAll()
        {
            this.selectType = "All";
            this.RefreshType();
        }

        /// <summary>
        /// selectType is "All" for no filter; any other value is matched against AnimalConfig.type.
        /// </summary>
        private string selectType;
        private void SelectType(string type)
        {
            this.selectType = type;
            this.RefreshType();
        }

        private void RefreshType()
        {
            for (int i = 0; i < this.animalGrid.childCount; i++)
            {
                this.animalGrid.GetChild(i).gameObject.SetActive(false);
            }

            // Candidates are CanTower animals after Distinct by config, highest level first and
            // then highest point.
            var animals = Manager.TransientSingleton<AnimalManager>.CurrentInstance.animalList.Where(x => x.CanTower).Distinct(x => x.config).OrderByDescending(x => x.GetConfig<AnimalConfig>().level).ThenByDescending(x => x.GetConfig<AnimalConfig>().point).ToList();

            switch (this.selectType)
            {
                case "All":
                    break;
                default:

                    animals = animals.Where(x => x.GetConfig<AnimalConfig>().type.Equals(this.selectType)).ToList();
                    break;
            }

            // OrderBy on a bool is stable and puts false first, so unchosen configs come first and
            // chosen ones last, each group keeping the level order.
            foreach (var item in animals.OrderBy(x=>this.animals.Select(y=>y.config).Contains(x.config)))
            {
                 var label = Manager.Singleton<UIManager>.Instance.GetLabel<AnimalButtonLabel>(this.animalGrid);
                label.Show(item, this.SelectAnimal);
                // Any config already chosen disables its button, so each config can be picked at
                // most once from this grid.
                var selected = this.animals.Select(y => y.config).Contains(item.config);
                label.GetComponent<Button>().interactable = !selected;
                label.selectLabel.SetActive(selected);
            }
        }

        private void RefreshSelectAnimal()
        {
            for (int i = 0; i < this.animalButtonLabels.Length; i++)
            {
                this.animalButtonLabels[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < this.animals.Count; i++)
            {
                this.animalButtonLabels[i].gameObject.SetActive(true);
                this.animalButtonLabels[i].Show(this.animals[i]);
            }

            //总分
            MapConfig map = Manager.DefDatabase<MapConfig>.GetNamed(exploringly.map);
            var point = this.animals.Sum(x => x.GetConfig<AnimalConfig>().point);
            // The total is wrapped in one color tag while below map.point and another once it is
            // reached, e.g. 8/10 versus 12/10.
            this.pointLabel.text = (point < map.point ? "<color=#FF0000>" : "<color=#00FF07>") + point.ToString() + "</color>" + "/" + map.point.ToString();
            //最大负重
            this.bagLabel.text = this.animals.Sum(x => x.GetConfig<AnimalConfig>().bag).ToString();
        }

        public void SelectAnimal(Animal animal)
        {
            MapConfig map = Manager.DefDatabase<MapConfig>.GetNamed(exploringly.map);
            // Picks beyond map.number are refused with an Animal Full message, so the chosen count
            // never exceeds it.
            if (this.animals.Count >= map.number)
            {
                Manager.Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(Manager.StringList.Get("Animal Full"));
                return;
            }
            Manager.Singleton<AudioManager>.Instance.Play(Manager.Singleton<MusicManager>.Instance.GetSound("animaltravel"));

            this.animals.Add(animal);
            this.RefreshType();
            this.RefreshSelectAnimal();
        }

        public void RemoveAnimal(int index)
        {
            // An out-of-range index removes nothing, but both lists are still redrawn.
            if (index < this.animals.Count)
            {
                this.animals.RemoveAt(index);
            }
            this.RefreshType();
            this.RefreshSelectAnimal();
        }

        public void StartWork()
        {
            MapConfig map = Manager.DefDatabase<MapConfig>.GetNamed(exploringly.map);
            //判断总分
            var point = this.animals.Sum(x => x.GetConfig<AnimalConfig>().point);
            // Both checks must pass: a point total of at least map.point and exactly map.number
            // animals, since SelectAnimal never allows more.
            if (point < map.point)
            {
                Manager.Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(Manager.StringList.Get("NoPoint"));

                return;
            }
            if (this.animals.Count < map.number)
            {
                Manager.Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(Manager.StringList.Get("No Full Animal"));
                return;
            }

            this.exploringly.StartWork(this.animals);


            this.Close();
        }
    }
}
