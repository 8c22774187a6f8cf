/*
 * Builds a grid of combinable animal entries, grouped by animal type. Refresh gathers entries from
 * three sources and wraps each in an AnimalCombine. The first source is placed actors whose
 * combine key starts with "animal" and that are not NeedSun. The second is shelf configs with such
 * a combine key. The third is AnimalManager animals that ExploringlyManager does not hold. Refresh
 * then groups the entries by type, adds one type toggle per group and calls SelectType, which
 * fills the grid five entries per row label. Refresh must run before SelectType or AllType,
 * because both read models and group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class AnimalCombinePanel : UIPanel
    {
        public GameObject allTypeHave;
        public Toggle allTypeLabel;
        public Transform typeGrid;
        public Transform grid;
        public List<AnimalCombine> models;
        /// <summary>
        /// Keys are type strings from GetAnimalType; "All" is never a key and is handled separately
        /// in SelectType.
        /// </summary>
        Dictionary<string, List<AnimalCombine>> group;
        /// <summary>
        /// The selected type is kept across refreshes and falls back to "All" when its group
        /// disappears.
        /// </summary>
        string type = "All";

        public override void Show()
        {
            base.Show();
            // Scrolls the grid back to its origin every time the panel is shown.
            grid.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }

        protected override void Refresh()
        {
            var actors = TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => x.GetConfig<ActorConfig>().combine.StartsWith("animal") && !x.NeedSun).Cast<Model>().ToList();
            models = new List<AnimalCombine>();
            foreach (var item in actors)
            {
                models.Add(new AnimalCombine(item));
            }
            foreach (ActorConfig item in TransientSingleton<ShelvesManager>.CurrentInstance.GetList.Where(x => x.combine.StartsWith("animal")))
            {
                models.Add(new AnimalCombine(item));
            }
            // The sort runs before the AnimalManager entries are appended, so those always come
            // after and follow their own order of id, then level.
            models = models.OrderBy(x => x.config.id).ToList();
            foreach (var item in TransientSingleton<AnimalManager>.CurrentInstance.animalList.OrderBy(x => x.config.id).ThenBy(x => x.GetConfig<AnimalConfig>().level))
            {
                if(!TransientSingleton<ExploringlyManager>.CurrentInstance.HaveAnimal(item))
                    models.Add(new AnimalCombine(item));
            }
            // The key selector recomputes the type from the first element, which equals the
            // grouping key.
            group = models.GroupBy(x => GetAnimalType(x.config)).ToDictionary(x => GetAnimalType(x.First().config), y => y.ToList());
            // Hides every existing type label before new labels are requested for the current
            // groups.
            for (int i = 0; i < typeGrid.childCount; i++)
            {
                typeGrid.GetChild(i).gameObject.SetActive(false);
            }
            var types = group.Keys.ToList();
            bool allHave = false;
            for (int i = 0; i < types.Count; i++)
            {
                var item = UIManager.Instance.GetLabel<AnimalTypeLabel2>(typeGrid);
                item.GetComponent<Toggle>().group = typeGrid.GetComponentInParent<ToggleGroup>();
                item.Show(types[i], SelectType);
                var maxNum = 0;
                foreach (var model in group[types[i]])
                {
                    // num counts the entries in this group for which Can holds against this model:
                    // the same config and, for animals, a level below TreeLV. For example, three
                    // entries sharing a level-1 AnimalConfig with TreeLV 3 each get num 3.
                    model.num = group[types[i]].Where(x => Can(x, model)).Count();
                    if (model.num > maxNum)
                        maxNum = model.num;
                }
                // The marker appears once some config is counted at least three times in the
                // group; any such group also turns on allTypeHave.
                item.ShowHave(maxNum > 2);
                if (maxNum > 2)
                    allHave = true;
            }
            allTypeHave.SetActive(allHave);

            // If the remembered type has no group after the rebuild, selection returns to "All"
            // and its toggle is switched on.
            if (!group.ContainsKey(type) && type != "All")
            {
                type = "All";
                allTypeLabel.isOn = true;
            }
            SelectType(type);
        }

        bool Can(AnimalCombine animal, AnimalCombine model)
        {
            // Animals at or above the building manager's TreeLV never count; other configs are
            // compared by reference only.
            if (animal.config is AnimalConfig)
            {
                if (((AnimalConfig)animal.config).level >= TransientSingleton<BuildingManager>.CurrentInstance.TreeLV)
                    return false;
            }

            return animal.config == model.config;
        }

        public string GetAnimalType(Config config)
        {
            if (config is AnimalConfig)
            {
                return ((AnimalConfig)config).type;
            }
            else
            {
                // For a non-animal config, the id text before the first underscore names the
                // AnimalConfig whose type is used; for example, "cow_egg" looks up "cow".
                return DefDatabase<AnimalConfig>.GetNamed(config.id.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0]).type;
            }
        }

        public void SelectType(string type)
        {
            this.type = type;
            List<AnimalCombine> list;
            if (type == "All")
                list = models.OrderBy(x => x.config is AnimalConfig).ThenByDescending(x => x.num).ToList();
            else
                list = group[type].OrderBy(x => x.config is AnimalConfig).ThenByDescending(x => x.num).ToList();

            for (int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
            // One row label per five entries, rounded up: 12 entries give CeilToInt(2.4) = 3 rows
            // holding 5, 5 and 2.
            for (int i = 0; i < Mathf.CeilToInt(list.Count / 5f); i++)
            {
                var item = UIManager.Instance.GetLabel<AnimalCombineGridLabel>(grid);
                item.Show(list.Skip(5 * i).Take(5).ToList());
            }
        }

        public void AllType()
        {
            // Acts only when the toggle turns on, so the event fired when it turns off does
            // nothing.
            if (allTypeLabel.isOn)
            {
                SelectType("All");
            }
        }
    }
}
