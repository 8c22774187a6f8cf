/*
 * Icon-and-count cell for an actor config; Clear hides both parts, and either Show overload turns
 * them back on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class ItemLabel : UILabel
    {
        public Image iconLabel;
        public TMP_Text countLabel;

        public void Clear()
        {
            iconLabel.gameObject.SetActive(false);
            countLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Both overloads behave the same: the key must name an ActorConfig because the icon is
        /// looked up by name, and the value is printed as given, zero or negative included.
        /// </summary>
        public void Show(KeyValuePair<string, int> keyValuePair)
        {
            iconLabel.gameObject.SetActive(true);
            countLabel.gameObject.SetActive(true);
            iconLabel.sprite = DefDatabase<ActorConfig>.GetNamed(keyValuePair.Key).Icon;
            countLabel.text = keyValuePair.Value.ToString();
        }

        public void Show(string key, int value)
        {
            iconLabel.gameObject.SetActive(true);
            countLabel.gameObject.SetActive(true);
            iconLabel.sprite = DefDatabase<ActorConfig>.GetNamed(key).Icon;
            countLabel.text = value.ToString();
        }
    }
}
