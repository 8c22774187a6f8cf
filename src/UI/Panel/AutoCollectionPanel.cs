/*
 * Lists the collect types found among placed actors and lets the player choose one as the
 * auto-collection target. Refresh groups actors that are not NeedSun and have a non-empty
 * collectType by that value, and shows one part label per group. Sure stores the config of the
 * first toggled AutoCollectionLabel in AutoCollectionManager, closes the panel and refreshes the
 * game panel's auto-collection button.
 */
using System.Linq;
using UnityEngine;
using Valvara.Manager;
using UnityEngine.UI;

namespace Valvara.UI
{
    public class AutoCollectionPanel : UIPanel
    {
        public UnityEngine.Transform grid;

        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Actor>> keyValuePairs;

        protected override void Refresh()
        {
            keyValuePairs = TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => !x.NeedSun && !string.IsNullOrEmpty(x.GetConfig<ActorConfig>().collectType)).GroupBy(x => x.GetConfig<ActorConfig>().collectType).ToDictionary(x => x.First().GetConfig<ActorConfig>().collectType, y => y.ToList());

            for (int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }

            foreach (var key in keyValuePairs.Keys)
            {
                Singleton<UIManager>.Instance.GetLabel<AutoCollectionPartLabel>(grid).Show(key, keyValuePairs[key]);
            }

            // Each child is rebuilt before the grid, so the grid's layout uses the children's
            // updated sizes.
            for (int i = 0; i < grid.childCount; i++)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(grid.GetChild(i).GetComponent<RectTransform>());
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(grid.GetComponent<RectTransform>());
        }

        public void Sure()
        {
            // Only the first toggled label in hierarchy order is taken; if none is on, the stored
            // config is left unchanged.
            foreach (var item in grid.GetComponentsInChildren<AutoCollectionLabel>())
            {
                if (item.GetComponent<Toggle>().isOn)
                {
                    Singleton<AutoCollectionManager>.Instance.config = item.config;

                    break;
                }
            }
            Close();
            Singleton<UIManager>.Instance.GetPanel<GamePanel>().autoCollection.Refresh();
        }
    }
}
