/*
 * Queues newly obtained items and shows them one at a time with name, level, icon and description,
 * plus a row of dots marking the current entry. Each Show call adds to the queue and plays the
 * "newitem" sound, and Next moves through the queue. Close empties the queue and resets to its
 * start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class NewItemPanel : UIPanel
    {
        public TMP_Text nameLabel;
        public TMP_Text lvLabel;
        public Image iconLabel;
        public TMP_Text desLabel;

        public Sprite[] sprites;

        public GameObject nextButton;

        public Transform grid;

        /// <summary>
        /// Position in cache of the entry on screen.
        /// </summary>
        private int index;

        /// <summary>
        /// Items waiting to be shown, in arrival order. Entries are only removed by Close.
        /// </summary>
        List<ModelConfig> cache = new List<ModelConfig>();

        public void Show(ModelConfig config)
        {
            // Added before Show so that Refresh can already see the new entry.
            cache.Add(config);
            Show();

            Singleton<AudioManager>.Instance.Play(Singleton<MusicManager>.Instance.GetSound("newitem"), null);

        }

        protected override void Refresh()
        {
            base.Refresh();

            ModelConfig config = cache[index];

            nameLabel.text = config.Name;

            // Any config that is not an AnimalConfig must be an ActorConfig, or the cast throws.
            if (config is AnimalConfig)
                lvLabel.text = "Lv" + ((AnimalConfig)config).level;
            else
                lvLabel.text = "Lv" + ((ActorConfig)config).level;
            iconLabel.sprite = config.Icon;
            desLabel.text = config.Des;
            for (int i = 0; i < grid.childCount; i++)
                grid.GetChild(i).gameObject.SetActive(false);

            // One dot per queued item, using sprites[1] for the current one. For example, with 3
            // items and index 1 the dots are 0, 1, 0.
            for (int i = 0; i < cache.Count; i++)
                Singleton<UIManager>.Instance.GetLabel<ImageLabel>(grid).Show(index == i ? sprites[1] : sprites[0]);

            // Hiding the button on the last entry is what keeps Next from stepping past the end of
            // cache.
            nextButton.SetActive(index < cache.Count - 1);
        }

        public void Next()
        {
            index++;
            Refresh();
        }

        public override void Close()
        {
            base.Close();
            // Clearing here means the next batch starts from its own first item.
            cache.Clear();
            index = 0;
        }
    }
}
