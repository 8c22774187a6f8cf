/*
 * Lists the current exploration maps: all existing rows are hidden, one row is fetched per map,
 * and a "current/max" count is shown, for example "3/5".
 */
using Valvara.Manager;
using UnityEngine;
using TMPro;

namespace Valvara.UI
{
    public class ExploringlyPanel : UIPanel
    {

        public Transform grid;

        public TMP_Text limitLabel;

        protected override void Refresh()
        {
            base.Refresh();
            for (int i = 0; i < grid.childCount; i++)
            {
                // Rows from the previous refresh are hidden first, so maps that have since been
                // removed no longer show.
                grid.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < ExploringlyManager.CurrentInstance.maps.Count; i++)
            {
                UIManager.Instance.GetLabel<ExploringlyLabel>(grid).Show(ExploringlyManager.CurrentInstance.maps[i]);
            }
            limitLabel.text = ExploringlyManager.CurrentInstance.maps.Count + "/" + ExploringlyManager.CurrentInstance.MaxCount;
        }
    }
}
