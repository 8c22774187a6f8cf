/*
 * Lets the player pick one animal for a tower task. Show groups AnimalManager's animals by config
 * type into keyValuePairs, and Refresh shows one type label per key before drawing the animal
 * toggles. A type label calls SelectType, and the "All" button calls SelectAll; both set the
 * filter and redraw the grid. Picking a toggle calls SelectAnimal, which stores the animal and
 * fills the preview model, map icons, time and food labels. StartTower checks map space, the
 * selection and food, then spends the food and hands the animal to TowerManager.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class OverLookTowerPanel : UIPanel
    {
        public Transform animalTypeGrid;

        public Transform animalGrid;

        public Transform animalAnchor;

        public MapIconLabel[] mapIconLabels;

        public TMP_Text timeLabel;

        public TMP_Text costLabel;

        private string selectType;

        private Animal animal;

        /// <summary>
        /// Maps each animal type to its animals. Show rebuilds it every time, so the type labels
        /// match the animal list at the moment the panel opens.
        /// </summary>
        private Dictionary<string, List<Animal>> keyValuePairs = new();

        public override void Show()
        {
            // Returns before base.Show, so the panel stays hidden while TowerManager holds an
            // animal.
            if (TowerManager.CurrentInstance.animal != null)
            {
                return;
            }

            // "All" is the value that RefreshType's switch treats as no type filter.
            selectType = "All";
            // The group key and the dictionary key are the same config type. GroupBy keeps
            // first-appearance order, so type labels follow the order in which types first occur
            // in animalList.
            keyValuePairs = AnimalManager.CurrentInstance.animalList.GroupBy(x => x.GetConfig<AnimalConfig>().type)
                .ToDictionary(x => x.First().GetConfig<AnimalConfig>().type, y => y.ToList());
            base.Show();
        }

        protected override void Refresh()
        {
            base.Refresh();
            // Hides every type label from an earlier refresh, so only the current keys stay
            // visible.
            for (int i = 0; i < animalTypeGrid.childCount; i++)
            {
                animalTypeGrid.GetChild(i).gameObject.SetActive(false);
            }

            List<string> keys = keyValuePairs.Keys.ToList();
            for (var i = 0; i < keys.Count; i++)
            {
                // Each label gets SelectType as its callback, so clicking a type changes the
                // filter and redraws the animal grid.
                UIManager.Instance.GetLabel<AnimalTypeLabel>(animalTypeGrid).Show(keys[i], SelectType);
            }

            RefreshType();
        }

        public void SelectAll()
        {
            selectType = "All";
            RefreshType();
        }

        private void SelectType(string type)
        {
            selectType = type;

            RefreshType();
        }

        private void RefreshType()
        {
            // Also clears isOn, so a reused toggle does not keep a highlight from the previous
            // filter.
            for (int i = 0; i < animalGrid.childCount; i++)
            {
                animalGrid.GetChild(i).gameObject.SetActive(false);
                animalGrid.GetChild(i).GetComponent<Toggle>().isOn = false;
            }

            switch (selectType)
            {
                case "All":
                    {
                        var level = -1;
                        var type = "";
                        List<Animal> animals = new List<Animal>();
                        // Sorted by level, highest first, with one animal kept per config.
                        foreach (Animal animal in AnimalManager.CurrentInstance.animalList.OrderByDescending(x => x.GetConfig<AnimalConfig>().level).Distinct(x=>x.GetConfig<AnimalConfig>()))
                        {
                            // Keeps an animal only when its level or type differs from the last
                            // kept one. For example, the sequence wolf 3, wolf 3, wolf 2 keeps the
                            // first and third.
                            if (animal.GetConfig<AnimalConfig>().level != level || !animal.GetConfig<AnimalConfig>().type.Equals(type))
                            {
                                level = animal.GetConfig<AnimalConfig>().level;
                                type = animal.GetConfig<AnimalConfig>().type;
                                animals.Add(animal);
                            }
                        }

                        foreach (Animal animal in animals)
                        {
                            var label = UIManager.Instance.GetLabel<AnimalToggleLabel>(animalGrid);
                            // Sharing the grid's ToggleGroup makes the animal toggles mutually
                            // exclusive.
                            label.GetComponent<Toggle>().group = animalGrid.GetComponent<ToggleGroup>();
                            label.Show(animal, SelectAnimal);
                            // Restores the highlight of the current selection without firing
                            // SelectAnimal again.
                            label.GetComponent<Toggle>().SetIsOnWithoutNotify(this.animal != null && this.animal == animal);
                        }
                    }

                    break;
                default:
                    {
                        // A single type is already fixed here, so only the per-config dedupe and
                        // the level order apply.
                        foreach (Animal animal in AnimalManager.CurrentInstance.animalList
                                     .Where(x => x.GetConfig<AnimalConfig>().type.Equals(selectType)).OrderByDescending(x => x.GetConfig<AnimalConfig>().level)
                                     .Distinct(x => x.GetConfig<AnimalConfig>()))
                        {
                            var label = UIManager.Instance.GetLabel<AnimalToggleLabel>(animalGrid);
                            label.GetComponent<Toggle>().group = animalGrid.GetComponent<ToggleGroup>();
                            label.Show(animal, SelectAnimal);
                            label.GetComponent<Toggle>().SetIsOnWithoutNotify(this.animal != null && this.animal == animal);
                        }
                    }
                    break;
            }
        }

        public void SelectAnimal(Animal animal)
        {
            this.animal = animal;
            // The old preview is the first child under the anchor. Destroy takes effect at the end
            // of the frame.
            if (animalAnchor.childCount > 0)
            {
                Destroy(animalAnchor.GetChild(0).gameObject);
            }

            var model = Instantiate(animal.GetConfig<AnimalConfig>().Model, animalAnchor);
            // The Vector2 converts to a Vector3 with z of 0.
            model.transform.localScale = Vector2.one * 200;
            UIUtil.SpriteRenderer2Image(model, false);

            for (int i = 0; i < mapIconLabels.Length; i++)
            {
                mapIconLabels[i].Clear();
            }

            var maps = animal.GetConfig<AnimalConfig>().map;
            // Labels beyond this animal's map count stay cleared. The map count must not exceed
            // mapIconLabels.Length.
            for (int i = 0; i < maps.Length; i++)
            {
                mapIconLabels[i].Show(maps[i]);
            }

            timeLabel.text = animal.GetConfig<AnimalConfig>().tower_time.ToString();
            costLabel.text = animal.GetConfig<AnimalConfig>().tower_food.ToString();
        }

        public void StartTower()
        {
            // Map space is checked first, so the "Map Full" message appears even when no animal is
            // selected.
            if (!ExploringlyManager.CurrentInstance.CanGo)
            {
                UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("Map Full"));
                return;
            }
            if (this.animal == null)
            {
                return;
            }
            // Equal food is enough: with tower_food 10 and food 10, the check passes and leaves 0.
            if (this.animal.GetConfig<AnimalConfig>().tower_food > GameDataManager.CurrentInstance.food)
            {
                UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("No Food"));
                return;
            }
            // Food is taken before the tower starts, and then the panel closes.
            GameDataManager.CurrentInstance.AddFood(-this.animal.GetConfig<AnimalConfig>().tower_food);
            TowerManager.CurrentInstance.StartTower(this.animal);
            Close();
        }
    }
}
