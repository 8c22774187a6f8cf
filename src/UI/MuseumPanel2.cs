/*
 * Shows one museum exhibit, picked by its position in the MuseumConfig list, with its icon and
 * donation slots, and lets the player step left and right through the exhibits. The icon shows the
 * incomplete version while any donation item is still missing. Clicking opens MuseumPanel3 for the
 * current exhibit, and closing flags MuseumPanel for a refresh.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class MuseumPanel2 : UIPanel
    {
        public Image iconLabel;
        public GameObject leftButton;
        public GameObject rightButton;

        public Transform grid;

        /// <summary>
        /// Position in DefDatabase&lt;MuseumConfig&gt;.AllDefs. It is kept between 0 and Count - 1
        /// by the checks in Left and Right.
        /// </summary>
        private int index;
        MuseumConfig config;

        public void Show(int index)
        {
            // Refresh reads this index, so it is stored before the panel is shown.
            this.index = index;
            base.Show();
        }

        protected override void Refresh()
        {
            config = DefDatabase<MuseumConfig>.AllDefs[index];
            iconLabel.sprite = config.Icon;

            // Stops at the first donation the MuseumManager does not report as had. One missing
            // item is enough to swap to the iconPath2 sprite, and the full Icon stays only when
            // every item is present.
            foreach(string def in config.donate)
            {
                if(!TransientSingleton<MuseumManager>.CurrentInstance.Have(def))
                {
                    iconLabel.sprite = ResourceUtil.TryLoad<Sprite>(config.iconPath2);
                    break;
                }   
            }

            // Each grid child gets the donation entry at the same position, so donate must have at
            // least as many entries as the grid has children.
            for(int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).GetComponent<MuseumShowLabel>().Show(config.donate[i]);
            }

            leftButton.SetActive(false);
            rightButton.SetActive(false);

            // Both arrows are reset first and then re-enabled by position. For example, with 3
            // exhibits and index 2 only the left arrow shows.
            if (index > 0)
                leftButton.SetActive(true);
            if (index < DefDatabase<MuseumConfig>.AllDefs.Count - 1)
                rightButton.SetActive(true);
        }

        public void Click()
        {
            // Passes the config Refresh last loaded, so it matches the exhibit on screen.
            Singleton<UIManager>.Instance.GetPanel<MuseumPanel3>().Show(config);
        }

        public void Left()
        {
            if (index > 0)
            {
                index--;
                Refresh();
            }
        }

        public void Right()
        {
            if (index < DefDatabase<MuseumConfig>.AllDefs.Count - 1)
            {
                index++;
                Refresh();
            }
        }

        public override void Close()
        {
            base.Close();
            Singleton<UIManager>.Instance.GetPanel<MuseumPanel>().NeedRefresh();
        }
    }
}
