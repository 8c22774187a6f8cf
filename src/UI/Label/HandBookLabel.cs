/*
 * Shows one grid entry of the handbook: a lock overlay, a New marker and, for unlocked entries, a
 * shaking icon, a name and a level out of the series total. The state read in Show is kept, so
 * Click ignores taps on locked entries and otherwise hands the config to HandBookManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class HandBookLabel : UILabel
    {
        public Animator animator;
        public GameObject lockLabel;
        public GameObject newLabel;
        public Image iconLabel;
        public TMP_Text nameLabel;
        public TMP_Text lvLabel;
        private HandBookState state;
        private ModelConfig config;

        public void Show(ModelConfig config)
        {
            this.config = config;
            state = TransientSingleton<HandBookManager>.CurrentInstance.UnlockState(config);
            lockLabel.SetActive(state == HandBookState.Lock);
            newLabel.SetActive(state == HandBookState.New);
            iconLabel.gameObject.SetActive(false);
            if (state != HandBookState.Lock)
            {
                animator.Play("topShake");
                iconLabel.gameObject.SetActive(true);
                iconLabel.sprite = config.Icon;
                if (config is ActorConfig)
                {
                    // Actors show their localized handbook group name rather than their own name.
                    nameLabel.text = StringList.Get(((ActorConfig)config).handbookGroup);
                }
                else
                {
                    nameLabel.text = config.Name;
                }
                // The series key is the id text before the first underscore, so "oak_2" gives
                // "oak", and every actor config whose id yields the same key counts toward the
                // total.
                string key = config.id.Split("_".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries)[0];
                if (config is ActorConfig)
                {
                    var total = DefDatabase<ActorConfig>.AllDefs.Where(x => x.id.Split("_".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries)[0].Equals(key)).Count();
                    lvLabel.text = ((ActorConfig)config).level.ToString() + "/" + total.ToString();
                }
                else
                {
                    // Animals are grouped by type instead, and the total is one less than the
                    // number of configs of that type, so four configs of a type show "level/3".
                    var total = DefDatabase<AnimalConfig>.AllDefs.Where(x => x.type.Equals(((AnimalConfig)config).type)).Count() - 1;
                    lvLabel.text = ((AnimalConfig)config).level.ToString() + "/" + total.ToString();
                }
            }
            else
            {
                animator.Play("topIdle");
            }
        }

        public void Click()
        {
            if (state == HandBookState.Lock)
            {
                return;
            }
            TransientSingleton<HandBookManager>.CurrentInstance.Click(this.config);
        }
    }
}
