/*
 * One entry in the trade target list: it shows a TradeConfig's icon, name, description, time and
 * reward actors, and it switches to the locked look when the port level is too low. On Select it
 * closes the list and hands the config back to the stored callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class TardePortSelectLabel : UILabel
    {
        TradeConfig config;
        Action<TradeConfig> callBack;
        public Image iconLabel;
        public TMP_Text nameLabel;
        public GameObject lockedLabel;
        public GameObject infoGroup;
        public GameObject lockedGroup;
        public GameObject lockedGroup2;
        public Transform grid;
        public TMP_Text desLabel;
        public TMP_Text timeLabel;
        public TMP_Text lockedText;

        public void Show(TradeConfig config, Action<TradeConfig> callBack)
        {
            this.config = config;
            this.callBack = callBack;
            // The entry is unlocked when friendLevel is at most the port manager's lv; e.g.
            // friendLevel 3 against lv 2 stays locked and reads NeedLv plus 3.
            bool unlock = config.friendLevel <= TransientSingleton<TardePortManager>.CurrentInstance.lv;
            lockedLabel.SetActive(!unlock);
            infoGroup.SetActive(unlock);
            lockedGroup.SetActive(!unlock);
            lockedGroup2.SetActive(!unlock);

            if (!unlock)
            {
                lockedText.text = StringList.Get("NeedLv") + config.friendLevel.ToString();
            }

            iconLabel.sprite = config.Icon;
            nameLabel.text = config.Name;
            desLabel.text = config.Des;
            timeLabel.text = config.time.ToString() + "s";
            // Old reward entries are hidden before new ActorLabels are requested for this config's
            // rewards.
            for (int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
            foreach (var item in config.reward)
            {
                ActorConfig actorConfig = DefDatabase<ActorConfig>.GetNamed(item.id);
                Singleton<UIManager>.Instance.GetLabel<ActorLabel>(grid).Show(actorConfig);
            }
        }

        public void Select()
        {
            // Closing first means the callback runs after the list is hidden.
            Singleton<UIManager>.Instance.GetPanel<TardePortSelectPanel>().Close();
            callBack(config);
        }
    }
}
