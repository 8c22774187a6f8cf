/*
 * One requirement or reward cell of a trade port, addressed by index into its needs, completes and
 * rewards lists. Show reads the port's state. While Unlock, it compares the need against what the
 * player has. While Reward, it shows the reward at that index. In any other state it only hides
 * the value and the selection marker and leaves the icon as it was. Click pays for one need or
 * claims the rewards, then asks TardePortPanel to refresh.
 */
using Valvara.Manager;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using Valvara.Util;

namespace Valvara.UI
{
    public class LogisticsLabel : MonoBehaviour
    {
        /// <summary>
        /// Resource icons: index 0 food, 1 stone, 2 wood.
        /// </summary>
        public Sprite[] sprites;
        public Image iconLabel;
        public TMP_Text valueLabel;
        public GameObject selectLabel;
        /// <summary>
        /// Port and slot index from the last Show; Click reads both, so Show must run first.
        /// </summary>
        TardePort tardePort;
        int index;

        public void Show(TardePort tardePort, int index)
        {
            this.tardePort = tardePort;
            this.index = index;
            // Both are reset first so a reused cell carries nothing over from a previous port.
            selectLabel.SetActive(false);
            valueLabel.gameObject.SetActive(false);
            switch (tardePort.state)
            {
                case TardePortState.Unlock:
                    valueLabel.gameObject.SetActive(true);
                    switch (tardePort.needs[index].id)
                    {
                        case "food":
                            iconLabel.sprite = sprites[0];
                            // A completed need shows count/count with the selection marker,
                            // whatever the current stock.
                            if (tardePort.completes[index])
                            {
                                selectLabel.SetActive(true);
                                valueLabel.text = tardePort.needs[index].count.ToString() + "/" + tardePort.needs[index].count.ToString();
                                break;
                            }
                            else
                            {
                                selectLabel.SetActive(false);
                                // A shortfall wraps the stock in TMP rich-text red, so 20 food
                                // against a need of 30 gives "<color=red>20</color>/30"; equal
                                // stock is shown uncoloured.
                                if (TransientSingleton<GameDataManager>.CurrentInstance.food < tardePort.needs[index].count)
                                {
                                    valueLabel.text = "<color=red>" + TransientSingleton<GameDataManager>.CurrentInstance.food.ToString() + "</color>/" + tardePort.needs[index].count.ToString();
                                }
                                else
                                {
                                    valueLabel.text = TransientSingleton<GameDataManager>.CurrentInstance.food.ToString() + "/" + tardePort.needs[index].count.ToString();
                                }
                            }
                            break;
                        // Stone follows the same rules as food, read from the stone stock.
                        case "stone":
                            iconLabel.sprite = sprites[1];
                            if (tardePort.completes[index])
                            {
                                selectLabel.SetActive(true);
                                valueLabel.text = tardePort.needs[index].count.ToString() + "/" + tardePort.needs[index].count.ToString();
                                break;
                            }
                            else
                            {
                                selectLabel.SetActive(false);
                                if (TransientSingleton<GameDataManager>.CurrentInstance.stone < tardePort.needs[index].count)
                                {
                                    valueLabel.text = "<color=red>" + TransientSingleton<GameDataManager>.CurrentInstance.stone.ToString() + "</color>/" + tardePort.needs[index].count.ToString();
                                }
                                else
                                {
                                    valueLabel.text = TransientSingleton<GameDataManager>.CurrentInstance.stone.ToString() + "/" + tardePort.needs[index].count.ToString();
                                }
                            }
                            break;
                        // Wood follows the same rules, read from the wood stock.
                        case "wood":
                            iconLabel.sprite = sprites[2];
                            if (tardePort.completes[index])
                            {
                                selectLabel.SetActive(true);
                                valueLabel.text = tardePort.needs[index].count.ToString() + "/" + tardePort.needs[index].count.ToString();
                                break;
                            }
                            else
                            {
                                selectLabel.SetActive(false);
                                if (TransientSingleton<GameDataManager>.CurrentInstance.wood < tardePort.needs[index].count)
                                {
                                    valueLabel.text = "<color=red>" + TransientSingleton<GameDataManager>.CurrentInstance.wood.ToString() + "</color>/" + tardePort.needs[index].count.ToString();
                                }
                                else
                                {
                                    valueLabel.text = TransientSingleton<GameDataManager>.CurrentInstance.wood.ToString() + "/" + tardePort.needs[index].count.ToString();
                                }
                            }
                            break;
                        // Any other id is taken as an ActorConfig id. The icon comes from that
                        // config, and the stock is the number of actors with that id that neither
                        // have NeedSun set nor are being carried.
                        default:
                            iconLabel.sprite = DefDatabase<ActorConfig>.GetNamed(tardePort.needs[index].id).Icon;
                            if (tardePort.completes[index])
                            {
                                selectLabel.SetActive(true);
                                valueLabel.text = tardePort.needs[index].count.ToString() + "/" + tardePort.needs[index].count.ToString();
                            }
                            else
                            {
                                selectLabel.SetActive(false);
                                // Uses the same filter as Click, so the number shown matches the
                                // actors Click could spend; each Count() call enumerates the query
                                // again.
                                var actors = TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => x.GetConfig<ActorConfig>().id.Equals(tardePort.needs[index].id) && !x.NeedSun && !x.beCarry);
                                if (actors.Count() < tardePort.needs[index].count)
                                {
                                    valueLabel.text = "<color=red>" + actors.Count().ToString() + "</color>/" + tardePort.needs[index].count.ToString();
                                }
                                else
                                {
                                    valueLabel.text = actors.Count().ToString() + "/" + tardePort.needs[index].count.ToString();
                                }
                            }
                            break;
                    }
                    break;
                // Reward icons are always looked up as ActorConfig ids, and only the count is
                // shown.
                case TardePortState.Reward:
                    iconLabel.sprite = DefDatabase<ActorConfig>.GetNamed(tardePort.rewards[index].id).Icon;
                    valueLabel.gameObject.SetActive(true);
                    valueLabel.text = tardePort.rewards[index].count.ToString();
                    break;
            }
        }

        public void Click()
        {
            switch (tardePort.state)
            {
                case TardePortState.Unlock:
                    // A need is paid only once; tapping a completed need changes nothing but still
                    // refreshes the panel.
                    if (tardePort.completes[index]) return;
                    switch (tardePort.needs[index].id)
                    {
                        case "food":
                            // Resources are spent only when the full amount is available; with 20
                            // food and a need of 30, nothing changes and the need stays open.
                            if (TransientSingleton<GameDataManager>.CurrentInstance.food >= tardePort.needs[index].count)
                            {
                                TransientSingleton<GameDataManager>.CurrentInstance.food -= tardePort.needs[index].count;
                                tardePort.completes[index] = true;
                            }
                            break;
                        case "stone":
                            // Stone and wood are paid the same way from their own stocks.
                            if (TransientSingleton<GameDataManager>.CurrentInstance.stone >= tardePort.needs[index].count)
                            {
                                TransientSingleton<GameDataManager>.CurrentInstance.stone -= tardePort.needs[index].count;
                                tardePort.completes[index] = true;
                            }
                            break;
                        case "wood":
                            iconLabel.sprite = sprites[2];
                            if (TransientSingleton<GameDataManager>.CurrentInstance.wood >= tardePort.needs[index].count)
                            {
                                TransientSingleton<GameDataManager>.CurrentInstance.wood -= tardePort.needs[index].count;
                                tardePort.completes[index] = true;
                            }
                            break;
                        // Actor needs are all-or-nothing too: if at least count eligible actors
                        // exist, the need is marked complete and the first count of them in list
                        // order are destroyed; with fewer, nothing happens.
                        default:
                            // ToList fixes the matching set before any actor is destroyed, so the
                            // loop indexes a stable list.
                            var actors = TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => x.GetConfig<ActorConfig>().id.Equals(tardePort.needs[index].id) && !x.NeedSun && !x.beCarry).ToList();
                            if (actors.Count >= tardePort.needs[index].count)
                            {
                                tardePort.completes[index] = true;
                                for (int i=0;i< tardePort.needs[index].count;i++)
                                {
                                    actors[i].Destory();
                                }
                            }
                            break;
                    }
                    break;
                case TardePortState.Reward:
                    // In the Reward state any cell triggers the port's Reward, whatever its index.
                    tardePort.Reward();
                    break;
            }
            // Runs on every tap, whether or not anything was paid.
            Singleton<UIManager>.Instance.GetPanel<TardePortPanel>().NeedRefresh();
        }
    }
}
