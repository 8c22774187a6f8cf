/*
 * A toast-style message queue: Show adds text to a small cache, and UpdateFrame moves messages
 * from the cache into labels under the grid one at a time. A new label appears only when no
 * visible label still reports IsYoung. The callbacks collected from Show run once all labels have
 * gone inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class GameMessagePanel : UIPanel
    {
        public Transform grid;

        /// <summary>
        /// Pending messages that are not yet shown, in arrival order.
        /// </summary>
        private List<string> cache = new List<string>();

        /// <summary>
        /// Callbacks from all Show calls are combined with +=, and they all run together once the
        /// grid is empty.
        /// </summary>
        private Action callBack;

        public void Show(string info, Action callBack = null)
        {
            // When three messages are already waiting, a new one is dropped together with its
            // callback.
            if (cache.Count > 2) return;

            Show();
            this.callBack += callBack;

            cache.Add(info);
        }

        public override void UpdateFrame(float timeStep)
        {
            if (!IsShowing) return;
            
            for (int i = 0; i < grid.childCount; i++)
            {
                if (grid.GetChild(i).gameObject.activeInHierarchy)
                {
                    grid.GetChild(i).GetComponent<GameMessageLabel>().UpdateUI(timeStep);
                }
            }
            if (CanShowNew())
            {
                // At most one queued message is turned into a label per frame.
                UIManager.Instance.GetLabel<GameMessageLabel>(grid).Show(cache[0]);
                cache.RemoveAt(0);
            }
            if (CanClose() && callBack != null)
            {
                // The callback is cleared before it runs, so a callback that calls Show again adds
                // to a fresh callback.
                var act = callBack;
                callBack = null;
                act.Invoke();
            }
        }

        private bool CanShowNew()
        {
            // An empty cache means there is nothing to show, so the label check is skipped.
            if (cache.Count == 0) return false;
            for (int i = 0; i < grid.childCount; i++)
            {
                if (grid.GetChild(i).gameObject.activeInHierarchy && grid.GetChild(i).GetComponent<GameMessageLabel>().IsYoung())
                {
                    return false;
                }
            }
            return true;
        }

        private bool CanClose()
        {
            for (int i = 0; i < grid.childCount; i++)
            {
                if (grid.GetChild(i).gameObject.activeInHierarchy)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
