/*
 * Builds one titled section that groups a list of actors by their config. It shows one
 * AutoCollectionLabel per distinct config, with the number of actors that share it. The labels
 * come from UIManager under grid, after all existing grid children are hidden, and join the
 * ToggleGroup on this object's parent.
 */
namespace Valvara.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class AutoCollectionPartLabel : UILabel
    {
        public TMP_Text nameLabel;
        public Transform grid;
        private Dictionary<ActorConfig, List<Actor>> keyValuePairs;

        public void Show(string key, List<Actor> list)
        {
            this.nameLabel.text = Manager.StringList.Get(key, new object[0]);
            // Actors are ordered by config id and then grouped by config, keyed by the first
            // actor's config. Three actors of config A and one of B give A→3 and B→1.
            this.keyValuePairs = list.OrderBy(x => x.GetConfig<ActorConfig>().id)
                .GroupBy(x => x.GetConfig<ActorConfig>())
                .ToDictionary(x => x.First<Actor>().GetConfig<ActorConfig>(), y => y.ToList<Actor>());
            // Hides every child, so labels from an earlier Show do not stay visible.
            for (int j = 0; j < this.grid.childCount; j++)
            {
                this.grid.GetChild(j).gameObject.SetActive(false);
            }
            int index = 0;
            foreach (ActorConfig config in this.keyValuePairs.Keys)
            {
                AutoCollectionLabel label = Manager.Singleton<Manager.UIManager>.Instance.GetLabel<AutoCollectionLabel>(this.grid, null);
                label.GetComponent<Toggle>().group = base.transform.parent.GetComponent<ToggleGroup>();
                label.Show(config, this.keyValuePairs[config].Count);
                // Labels are named "0", "1", … in the order the keys are enumerated.
                label.name = index.ToString();
                index++;
            }
        }
    }
}
