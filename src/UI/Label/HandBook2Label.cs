/*
 * Fills one detail card for an actor or animal config: lock state, level, name, owned count,
 * description and, while the config is in the New state, a claim panel with its two map rewards.
 * Show stores the config that ClickNew and GetReward later read, so Show must run before any
 * click. ClickNew passes each reward entry to GetReward, which grants it and reports the reward to
 * HandBookManager; it then asks HandBook2Panel to refresh its new markers and plays the unlock
 * sound. Any config that is not an ActorConfig is cast to AnimalConfig, so other types fail with
 * an invalid cast.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class HandBook2Label : UILabel
    {
        /// <summary>
        /// Reward icon sprites; only index 3, used for diamonds, is read here.
        /// </summary>
        public Sprite[] sprites;
        /// <summary>
        /// Frame sprites indexed by quality minus one, so quality 1 maps to element 0.
        /// </summary>
        public Sprite[] spriteBacks;
        public GameObject lockIcon;
        public Image iconBackLabel;
        public Image iconLabel;
        public TMP_Text lvLabel;
        public GameObject nameBack;
        public TMP_Text nameLabel;
        public TMP_Text countLabel;
        public TMP_Text desLabel;
        public GameObject nullLabel;
        public GameObject newLabel;
        public TMP_Text newLvLabel;
        public TMP_Text newNameLabel;
        public Image iconIcon1;
        public Image iconIcon2;
        public TMP_Text rewardLabel1;
        public TMP_Text rewardLabel2;
        private ModelConfig config;

        public void Show(ModelConfig config)
        {
            this.config = config;
            HandBookState state = HandBookState.Lock;
            if (config is ActorConfig)
            {
                state = TransientSingleton<HandBookManager>.CurrentInstance.UnlockState(config);
                iconBackLabel.sprite = spriteBacks[((ActorConfig)config).quality - 1];
            }
            else
            {
                // A level-0 animal has no handbook state of its own; it borrows the state of the
                // actor config named by its id plus "_1001", so id "x" looks up "x_1001".
                if (((AnimalConfig)config).level == 0)
                {
                    state = TransientSingleton<HandBookManager>.CurrentInstance.UnlockState(DefDatabase<ActorConfig>.GetNamed(config.id + "_1001"));
                }
                else
                {
                    state = TransientSingleton<HandBookManager>.CurrentInstance.UnlockState(config);
                }
                iconBackLabel.sprite = spriteBacks[((AnimalConfig)config).quality - 1];
            }
            lockIcon.SetActive(state == HandBookState.Lock);
            iconLabel.gameObject.SetActive(false);
            // Locked entries keep the icon hidden so only the lock shows.
            if (state != HandBookState.Lock)
            {
                iconLabel.gameObject.SetActive(true);
                iconLabel.sprite = config.Icon;
            }
            if (config is ActorConfig)
            {
                lvLabel.text = "Lv" + ((ActorConfig)config).level.ToString();
            }
            else
            {
                lvLabel.text = "Lv" + ((AnimalConfig)config).level.ToString();
            }
            nameLabel.text = config.Name;
            if (config is ActorConfig)
            {
                // Only actors whose config is this same instance and that do not have NeedSun set
                // count as owned.
                countLabel.text = StringList.Get("owned",TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => !x.NeedSun && x.config == config).Count());
            }
            else
            {
                countLabel.text = StringList.Get("owned",TransientSingleton<AnimalManager>.CurrentInstance.animalList.Where(x => x.config == config).Count());
            }
            desLabel.text = config.Des;
            nameBack.SetActive(state != HandBookState.Lock);
            desLabel.gameObject.SetActive(state != HandBookState.Lock);
            nullLabel.SetActive(state == HandBookState.Lock);
            // The New panel reads mapReward[0] and mapReward[1], so each config shown here needs
            // at least two reward entries.
            if (state == HandBookState.New)
            {
                newLabel.SetActive(true);
                newNameLabel.text = config.Name;
                if (config is ActorConfig)
                {
                    newLvLabel.text = "Lv" + ((ActorConfig)config).level.ToString();
                    iconIcon1.sprite = GetRewardIcon(((ActorConfig)config).mapReward[0].id);
                    iconIcon2.sprite = GetRewardIcon(((ActorConfig)config).mapReward[1].id);
                    rewardLabel1.text = ((ActorConfig)config).mapReward[0].count.ToString();
                    rewardLabel2.text = ((ActorConfig)config).mapReward[1].count.ToString();
                }
                else
                {
                    newLvLabel.text = "Lv" + ((AnimalConfig)config).level.ToString();
                    iconIcon1.sprite = GetRewardIcon(((AnimalConfig)config).mapReward[0].id);
                    iconIcon2.sprite = GetRewardIcon(((AnimalConfig)config).mapReward[1].id);
                    rewardLabel1.text = ((AnimalConfig)config).mapReward[0].count.ToString();
                    rewardLabel2.text = ((AnimalConfig)config).mapReward[1].count.ToString();
                }
            }
            else
            {
                newLabel.SetActive(false);
            }
        }

        /// <summary>
        /// Diamonds use the local sprite; any other id is resolved through TabelManager and shows
        /// that config's icon.
        /// </summary>
        private Sprite GetRewardIcon(string id)
        {
            switch (id)
            {
                case "diamond":
                    return sprites[3];
                default:
                    return Singleton<TabelManager>.Instance.GetConfig(id).Icon;
            }
        }

        /// <summary>
        /// Grants entry 0, then entry 1; HandBookManager.Reward runs inside each grant, so it is
        /// called twice per click.
        /// </summary>
        public void ClickNew()
        {
            if (config is ActorConfig)
            {
                GetReward(((ActorConfig)config).mapReward[0]);
                GetReward(((ActorConfig)config).mapReward[1]);
            }
            else
            {
                GetReward(((AnimalConfig)config).mapReward[0]);
                GetReward(((AnimalConfig)config).mapReward[1]);
            }
            Singleton<UIManager>.Instance.GetPanel<HandBook2Panel>().RefreshNew();
            Singleton<AudioManager>.Instance.Play(Singleton<MusicManager>.Instance.GetSound("jiesuo"));
        }

        /// <summary>
        /// Hides the claim panel, then pays out one entry: diamonds are added as a number, and any
        /// other id spawns one bubble per unit, so a count of 3 creates three bubbles of that
        /// config and a count of 0 creates none.
        /// </summary>
        void GetReward(IDCount iDCount)
        {
            newLabel.SetActive(false);
            switch (iDCount.id)
            {
                case "diamond":
                    TransientSingleton<GameDataManager>.CurrentInstance.AddDiamond(iDCount.count);
                    break;
                default:
                    for (int i = 0; i < iDCount.count; i++)
                    {
                        TransientSingleton<BubbleManager>.CurrentInstance.Creat(Singleton<TabelManager>.Instance.GetConfig(iDCount.id));
                    }
                    break;
            }
            TransientSingleton<HandBookManager>.CurrentInstance.Reward(config);
        }
    }
}
