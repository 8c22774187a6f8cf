/*
 * Lists every TradeConfig as a selectable label and passes each one the callback given to Show.
 */
using System;
using TMPro;
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    /// <summary>
    /// 贸易港口选择项
    /// </summary>
    public class TardePortSelectPanel : UIPanel
    {

        public Transform grid;
        private Action<TradeConfig> callBack;
        public void Show( Action<TradeConfig> callBack)
        {        
            // The callback is stored before base.Show so any refresh it causes hands the labels
            // the new callback.
            this.callBack = callBack;
            base.Show();
        }

        protected override void Refresh()
        {
            base.Refresh();
            for (int i = 0; i < this.grid.childCount; i++)
            {
                this.grid.GetChild(i).gameObject.SetActive(false);
            }

            foreach (var item in DefDatabase<TradeConfig>.AllDefs)
            {
                Manager.Singleton<UIManager>.Instance.GetLabel<TardePortSelectLabel>(this.grid).Show(item, this.callBack);
            }

        }
    }
}
