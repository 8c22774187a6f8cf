/*
 * Shows the description text and donation entries of one museum exhibit, filling one
 * MuseumSubmitLabel per grid child. Closing flags MuseumPanel2 for a refresh so the exhibit view
 * below reflects any donations made here.
 */
using TMPro;
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    public class MuseumPanel3 : UIPanel
    {
        public Transform grid;
        public TMP_Text desLabel;

        public void Show(MuseumConfig museumConfig)
        {
            base.Show();
            // txt is a key looked up through StringList, not display text.
            desLabel.text = StringList.Get(museumConfig.txt);

            for (int i = 0; i < grid.childCount; i++)
            {
                // Assumes donate has at least as many entries as the grid has children.
                grid.GetChild(i).GetComponent<MuseumSubmitLabel>().Show(museumConfig.donate[i]);
            }

        }

        public override void Close()
        {
            base.Close();
            Singleton<UIManager>.Instance.GetPanel<MuseumPanel2>().NeedRefresh();

        }
    }
}
