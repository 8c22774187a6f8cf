/*
 * Shop slot that shows an offer's icon, quantity and food price, and buys the whole quantity at
 * once on Click. Clear covers the slot with the lock overlay; Show removes it and stores the shop
 * that Click relies on.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class ItemShopLabel : UILabel
    {
        public GameObject lockLabel;
        public Image iconLabel;
        public TMP_Text countLabel;
        public TMP_Text costLabel;
        public GameObject soldOut;
        Shop shop;

        public void Clear()
        {
            lockLabel.SetActive(true);
        }

        public void Show(Shop shop)
        {
            this.shop = shop;
            lockLabel.SetActive(false);
            iconLabel.sprite = shop.config.Icon;
            countLabel.text = "x" + shop.count.ToString();
            costLabel.text = shop.allMoney.ToString();
            soldOut.SetActive(shop.count == 0);
        }

        public void Click()
        {
            Singleton<AudioManager>.Instance.Play(Singleton<MusicManager>.Instance.GetSound("buy"));
            // A price above the current food aborts with a message, while equal food is enough;
            // the buy sound has already played either way.
            if (shop.allMoney > TransientSingleton<GameDataManager>.CurrentInstance.food)
            {
                Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoFood"));
                return;
            }
            TransientSingleton<GameDataManager>.CurrentInstance.AddFood(-shop.allMoney);
            // Asks for as many nearby nodes as units bought; with 5 units and 3 nodes found, three
            // actors are placed on the map with a light effect and two arrive as bubbles.
            var pathNodes = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.FindNearNodes(shop.count);
            for (int i = 0; i < shop.count; i++)
            {
                if (i < pathNodes.Count)
                {
                    var actor = TransientSingleton<ActorManager>.CurrentInstance.CreatActor(shop.config, pathNodes[i], TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap, 0);
                    GameObject particle = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/light");
                    particle.transform.SetParent(actor.model.transform);
                    particle.transform.localPosition = Vector3.zero;
                }
                else
                {
                    TransientSingleton<BubbleManager>.CurrentInstance.Creat(shop.config);
                }
            }
            // Zeroing the count makes a later Show display the sold-out marker.
            shop.count = 0;
            Singleton<UIManager>.Instance.GetPanel<ShopPanel>().NeedRefresh();
        }
    }
}
