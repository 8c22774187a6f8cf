/*
 * Shows one trade port and drives its state changes from the UI. Refresh hides every optional
 * group, then turns on the ones that fit tardePort.state: a lock, a target picker, the send button
 * with route info, a countdown, or the reward info. Select opens TardePortSelectPanel with
 * SelectTarget as its callback, which sets the port's target and flags TardePortPanel to refresh.
 * Click tries to send and redraws only when Seed reports success.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class TardePortLabel : UILabel
    {
        public GameObject nameBack;
        public TMP_Text nameLabel;
        public GameObject lockLabel;
        public Button lockButton;

        public GameObject selectLabel;

        public GameObject sendButton;

        public GameObject sendLabel;
        public Image sendSlider;
        public TMP_Text sendValue;

        public GameObject infoLabel;
        public Transform logisticsLabelGrid;

        TardePort tardePort;

        public void Show(TardePort tardePort)
        {
            this.tardePort = tardePort;

            Refresh();
        }

        void Refresh()
        {
            // Everything is hidden first so each state only has to switch on its own parts;
            // lockLabel is the exception and is set only in the Locked and Unlock cases.
            nameBack.SetActive(false);
            infoLabel.SetActive(false);
            selectLabel.SetActive(false);
            sendButton.SetActive(false);
            sendLabel.SetActive(false);

            switch (tardePort.state)
            {
                case TardePortState.Locked:
                    lockLabel.SetActive(true);
                    break;
                case TardePortState.Unlock:
                    lockLabel.SetActive(false);
                    // An unlocked port without a config has no target yet, so only the picker is
                    // shown.
                    if (tardePort.config == null)
                    {
                        selectLabel.SetActive(true);
                        break;
                    }

                    sendButton.SetActive(true);
                    nameBack.SetActive(true);
                    nameLabel.text = tardePort.config.Name;
                    infoLabel.SetActive(true);
                    // Each LogisticsLabel child receives the port and its own child index.
                    for (int i = 0; i < logisticsLabelGrid.childCount; i++)
                    {
                        logisticsLabelGrid.GetChild(i).GetComponent<LogisticsLabel>().Show(tardePort, i);
                    }
                    break;
                case TardePortState.Seed:
                    sendLabel.SetActive(true);
                    // For example, time 30 against a config time of 120 gives 1 - 0.25 = 0.75;
                    // both values are cast to float so the ratio is not truncated.
                    sendSlider.fillAmount = 1 - (float)tardePort.time / (float)tardePort.config.time;
                    sendValue.text = TimeManager.Date2StringShort(tardePort.time);
                    break;
                case TardePortState.Reward:
                    nameBack.SetActive(true);
                    nameLabel.text = tardePort.config.Name;
                    infoLabel.SetActive(true);
                    for (int i = 0; i < logisticsLabelGrid.childCount; i++)
                    {
                        logisticsLabelGrid.GetChild(i).GetComponent<LogisticsLabel>().Show(tardePort, i);
                    }
                    break;
                default:
                    break;
            }
        }

        void SelectTarget(TradeConfig target)
        {
            tardePort.SetTarget(target);
            // The redraw is left to the panel's refresh flag rather than done here.
            Singleton<UIManager>.Instance.GetPanel<TardePortPanel>().NeedRefresh();
        }

        public void Unlock()
        {

        }

        public void Select()
        {
            Singleton<UIManager>.Instance.GetPanel<TardePortSelectPanel>().Show(SelectTarget);
        }

        public void Click()
        {
            if (tardePort.Seed())
            {
                Refresh();
            }
        }
    }
}
