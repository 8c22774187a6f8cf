/*
 * Lays out a door label for every museum exhibit on the grid of that exhibit's floor.
 */
using UnityEngine;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class MuseumPanel : UIPanel
    {
        public Transform[] grids;

        protected override void Refresh()
        {
            // All existing door labels are hidden first, before labels are requested for the
            // current list of exhibits.
            for (int i = 0; i < grids.Length; i++)
            {
                foreach (DoorLabel door in grids[i].GetComponentsInChildren<DoorLabel>())
                    door.gameObject.SetActive(false);
            }

            // The running index is the exhibit's position in AllDefs, which is the same position
            // MuseumPanel2 uses to look up an exhibit.
            int index = 0;
            foreach (MuseumConfig def in DefDatabase<MuseumConfig>.AllDefs)
            {
                // floor is used directly as an index into grids, so it must be below grids.Length.
                Singleton<UIManager>.Instance.GetLabel<DoorLabel>(grids[def.floor]).Show(def, index);
                index++;
            }
        }
    }
}
