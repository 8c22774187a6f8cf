/*
 * Lists merge entries: every child of the grid is hidden, then one AnimalCombineLabel is fetched
 * from UIManager and shown for each entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    /// <summary>
    /// 合成列表
    /// </summary>
    public class AnimalCombineGridLabel : UILabel
    {

        public Transform grid;
        public void Show(List<AnimalCombine> animals)
        {
            // Hiding first keeps children left over from a longer earlier list out of view.
            for (int i = 0; i < this.grid.childCount; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }

            //配置
            for (int i = 0; i < animals.Count; i++)
            {
                Manager.Singleton<UIManager>.Instance.GetLabel<AnimalCombineLabel>(grid).Show(animals[i]);
            }
        }
    }
}
