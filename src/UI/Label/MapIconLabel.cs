/*
 * Map cell showing a map config's icon and its level as one lit star.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class MapIconLabel : UILabel
    {
        public GameObject[] stars;
        public Image icon;

        public void Clear()
        {
            for (int i=0;i< stars.Length;i++)
            {
                stars[i].SetActive(false);
            }
            icon.gameObject.SetActive(false);
        }

        public void Show(string map)
        {
            // The map string is cut at the first colon, and the left part names the config, so
            // "m1:5" looks up "m1"; level 1 lights stars[0]. Show turns no stars off, so stars
            // from an earlier Show stay lit unless Clear runs first.
            var mapConfig = DefDatabase<MapConfig>.GetNamed(map.Split(":".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries)[0]);
            icon.gameObject.SetActive(true);
            icon.sprite = mapConfig.Icon;
            stars[mapConfig.level - 1].SetActive(true);
        }
    }
}
