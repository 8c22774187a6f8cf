/*
 * Hosts HUD labels under grid. GetHUDLabel asks UIManager for a label of type T parented to grid.
 * UpdateFrame forwards the time step to the HUDLabel component of every active child and skips
 * inactive ones.
 */
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    public class HUDPanel : UIPanel
    {
        public Transform grid;

        public T GetHUDLabel<T>() where T : HUDLabel
        {
            return Singleton<Manager.UIManager>.Instance.GetLabel<T>(grid, null);
        }

        public override void UpdateFrame(float timeStep)
        {
            base.UpdateFrame(timeStep);
            for (int i = 0; i < this.grid.childCount; i++)
            {
                if (this.grid.GetChild(i).gameObject.activeInHierarchy)
                {
                    this.grid.GetChild(i).GetComponent<HUDLabel>().UpdateFrame(timeStep);
                }
            }
        }
    }
}
