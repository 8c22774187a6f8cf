/*
 * Creates one favorability row per TradeFriendConfig once in Init, and refreshes those same rows
 * on each Refresh.
 */
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    public class FavorabilityPanel:UIPanel
    {
        public Transform grid;
        protected override void Init()
        {
            base.Init();
            // Starts at index 1, so AllDefs[0] gets no row; each row is also given its index in
            // the config list.
            for(int i = 1; i< DefDatabase<TradeFriendConfig>.AllDefs.Count; i++)
            {
                UIManager.Instance.GetLabel<FavorabilityLabel>(grid).Show(DefDatabase<TradeFriendConfig>.AllDefs[i],i);
            }
        }

        protected override void Refresh()
        {
            base.Refresh();
            // No rows are added or removed here; this only refreshes the rows created in Init.
            for(int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).GetComponent<FavorabilityLabel>().Refresh();
            }
        }
    }
}
