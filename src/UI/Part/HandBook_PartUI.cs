/*
 * Handbook badge: Refresh shows newLabel while the manager reports new entries, and Click forwards
 * to ClickNew.
 */
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    public class HandBook_PartUI : PartUI
    {
        public GameObject newLabel;
        public void Refresh()
        {
            newLabel.SetActive(HandBookManager.CurrentInstance.HaveNew);
        }

        public void Click()
        {
            HandBookManager.CurrentInstance.ClickNew();
        }
    }
}
