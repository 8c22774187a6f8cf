/*
 * Shows one entry in the exploration trip list. Show reads the trip's MapConfig and lays out the
 * star rating, name, controls that depend on the trip's state, and reward icons. Accept opens
 * TickGrassPanel for the trip, Complete asks ExploringlyManager to finish it, and Delete asks for
 * confirmation before removing it. All three act on the trip stored by the last Show.
 */
namespace Valvara.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Valvara.Manager;

    public class ExploringlyLabel : UILabel
    {
        public Image iconLabel;
        public GameObject[] stars;
        public TMP_Text nameLabel;
        public GameObject completeLabel;
        public GameObject sliderBack;
        public Image sliderLabel;
        public TMP_Text sliderValue;
        public GameObject[] buttons;
        public Image[] rewards;
        public Image specialRewards;
        private Exploringly exploringly;

        public void Accept()
        {
            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<TickGrassPanel>().Show(this.exploringly);
        }

        public void Complete()
        {
            TransientSingleton<ExploringlyManager>.CurrentInstance.CompleteMap(this.exploringly);
        }

        public void Delete()
        {
            // The trip is removed only inside the Yes callback.
            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<DialogBoxPanel>().Show("", "DeleteTravel", "Yes", delegate {
                TransientSingleton<ExploringlyManager>.CurrentInstance.DeleteMap(this.exploringly);
            }, "No", null);
        }

        public void Show(Exploringly exploringly)
        {
            this.exploringly = exploringly;
            MapConfig mapConfig = DefDatabase<MapConfig>.GetNamed(exploringly.map, true);
            this.iconLabel.sprite = mapConfig.Icon;
            for (int i = 0; i < this.stars.Length; i++)
            {
                this.stars[i].SetActive(false);
            }
            // Level n lights only stars[n - 1], so level must lie between 1 and stars.Length;
            // level 3 lights stars[2].
            this.stars[mapConfig.level - 1].SetActive(true);
            this.nameLabel.text = mapConfig.Name;
            this.completeLabel.SetActive(false);
            this.sliderBack.SetActive(false);
            this.buttons[0].SetActive(false);
            this.buttons[1].SetActive(false);
            this.buttons[2].SetActive(false);
            // Every part that depends on state was hidden above, so each state turns on only its
            // own parts. New shows buttons 0 and 1, Accept shows the progress bar, and Complete
            // shows the complete mark and button 2. Any other state shows none of them.
            switch (exploringly.state)
            {
                case ExploringlyState.New:
                    this.buttons[0].SetActive(true);
                    this.buttons[1].SetActive(true);
                    break;

                case ExploringlyState.Accept:
                    this.sliderBack.SetActive(true);
                    // TimePer sets the bar fill. The text is the map's total time minus the trip's
                    // time: 600 and 150 give 450, formatted by Date2StringShort.
                    this.sliderLabel.fillAmount = exploringly.TimePer;
                    this.sliderValue.text = TimeManager.Date2StringShort(mapConfig.time - exploringly.time);
                    break;

                case ExploringlyState.Complete:
                    this.completeLabel.SetActive(true);
                    this.buttons[2].SetActive(true);
                    break;
            }
            for (int j = 0; j < this.rewards.Length; j++)
            {
                this.rewards[j].gameObject.SetActive(false);
            }
            // produce may have no more entries than there are reward slots; each slot shows the
            // icon of the named actor config.
            for (int k = 0; k < mapConfig.produce.Length; k++)
            {
                this.rewards[k].gameObject.SetActive(true);
                this.rewards[k].sprite = DefDatabase<ActorConfig>.GetNamed(mapConfig.produce[k], true).Icon;
            }
            // The special slot is shown only when the map defines a special reward.
            if (mapConfig.special == null)
            {
                this.specialRewards.gameObject.SetActive(false);
            }
            else
            {
                this.specialRewards.gameObject.SetActive(true);
                this.specialRewards.sprite = DefDatabase<ActorConfig>.GetNamed(mapConfig.special.id, true).Icon;
            }
        }
    }
}
