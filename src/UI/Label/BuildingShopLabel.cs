/*
 * Represents one entry in the building shop. Show(BuildingShop) rebuilds the entry's cost list
 * from shopMoney_per and displays it. Click checks that every cost can be paid, deducts all of
 * them, places the building on the main map near the origin (or hands it to BubbleManager when no
 * area fits), records the purchase and flags the shop panel for refresh. Show(string) shows a
 * locked preview by config id only. Click reads the shopMoney array that Show(BuildingShop) fills,
 * so that Show must run first.
 */
namespace Valvara.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Valvara.Manager;
    using Valvara.Util;

    public class BuildingShopLabel : UILabel
    {
        /// <summary>
        /// Order is food, wood, stone, diamond; Show picks the icon by that index.
        /// </summary>
        public Sprite[] sprites;
        public Image iconLabel;
        public TMP_Text nameLabel;
        public GameObject lockLabel;
        /// <summary>
        /// moneyIcons and moneyLabels are walked with the same index. Both need at least as many
        /// slots as moneyIcons.Length and as shopMoney_per has entries.
        /// </summary>
        public Image[] moneyIcons;
        public TMP_Text[] moneyLabels;
        public GameObject soldOut;
        private BuildingShop shop;

        public void Click()
        {
            // The buy sound plays before affordability is checked, so it also plays on a refused
            // purchase.
            Manager.Singleton<AudioManager>.Instance.Play(Manager.Singleton<MusicManager>.Instance.GetSound("buy"), null);
            // The first pass only checks. The first currency that falls short shows its message
            // and returns before anything is deducted, so a purchase is all or nothing. For a cost
            // of food 50 and wood 20, a player with 60 food and 10 wood gets "NoWood" and keeps
            // everything. Ids other than the four listed are ignored.
            foreach (IDCount cost in this.shop.config.shopMoney)
            {
                switch (cost.id)
                {
                    case "food":
                        if (cost.count > TransientSingleton<GameDataManager>.CurrentInstance.food)
                        {
                            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<GameMessagePanel>().Show(Manager.StringList.Get("NoFood", new object[0]), null);
                            return;
                        }
                        break;

                    case "wood":
                        if (cost.count > TransientSingleton<GameDataManager>.CurrentInstance.wood)
                        {
                            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<GameMessagePanel>().Show(Manager.StringList.Get("NoWood", new object[0]), null);
                            return;
                        }
                        break;

                    case "stone":
                        if (cost.count > TransientSingleton<GameDataManager>.CurrentInstance.stone)
                        {
                            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<GameMessagePanel>().Show(Manager.StringList.Get("NoStone", new object[0]), null);
                            return;
                        }
                        break;

                    case "diamond":
                        if (cost.count > TransientSingleton<GameDataManager>.CurrentInstance.diamond)
                        {
                            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<GameMessagePanel>().Show(Manager.StringList.Get("NoDiamond", new object[0]), null);
                            return;
                        }
                        break;
                }
            }
            // The second pass runs only after every check has passed, and it deducts each cost by
            // adding its negative.
            foreach (IDCount cost in this.shop.config.shopMoney)
            {
                switch (cost.id)
                {
                    case "food":
                        TransientSingleton<GameDataManager>.CurrentInstance.AddFood(-cost.count);
                        break;

                    case "wood":
                        TransientSingleton<GameDataManager>.CurrentInstance.AddWood(-cost.count);
                        break;

                    case "stone":
                        TransientSingleton<GameDataManager>.CurrentInstance.AddStone(-cost.count);
                        break;

                    case "diamond":
                        TransientSingleton<GameDataManager>.CurrentInstance.AddDiamond(-cost.count);
                        break;
                }
            }
            // Searches the main map's pathfinding grid for a free area of the building's size near
            // the world origin.
            AstarClass.Node node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.FindNearNodeArea(Vector3.zero, this.shop.config.size);
            if (node == null)
            {
                // When no area is found, the building goes to BubbleManager instead of onto the
                // map.
                TransientSingleton<BubbleManager>.CurrentInstance.Creat(this.shop.config);
            }
            else
            {
                Actor actor = TransientSingleton<ActorManager>.CurrentInstance.CreatActor(this.shop.config, node, TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap, 0);
                // A light particle is parented to the new actor's model at its local origin.
                GameObject light = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/light");
                light.transform.SetParent(actor.model.transform);
                light.transform.localPosition = Vector3.zero;
            }
            string buildingId = this.shop.config.id;
            // TryGetValue leaves bought at 0 for an id not yet recorded, so a first purchase
            // stores 1.
            TransientSingleton<GameDataManager>.CurrentInstance.buyBuildingCount.TryGetValue(buildingId, out int bought);
            TransientSingleton<GameDataManager>.CurrentInstance.buyBuildingCount[buildingId] = bought + 1;
            // This label is not redrawn here, so soldOut changes only when Show runs again; the
            // panel is flagged through NeedRefresh.
            this.shop.count--;
            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<BuildingShopPanel>().NeedRefresh();
        }

        public void Show(string id)
        {
            // Locked preview: only icon, name and lockLabel are set, and money rows and soldOut
            // keep whatever state they had.
            ActorConfig config = DefDatabase<ActorConfig>.GetNamed(id, true);
            this.iconLabel.sprite = config.Icon;
            this.nameLabel.text = config.Name;
            this.lockLabel.SetActive(true);
        }

        public void Show(BuildingShop shop)
        {
            this.shop = shop;
            // The name label shows the remaining stock through the "num:" string, not the
            // building's name.
            this.nameLabel.text = Manager.StringList.Get("num:", new object[] { shop.count });
            this.lockLabel.SetActive(false);
            for (int i = 0; i < this.moneyIcons.Length; i++)
            {
                this.moneyIcons[i].gameObject.SetActive(false);
                this.moneyLabels[i].gameObject.SetActive(false);
            }
            // shopMoney is rebuilt on the config on every Show, and Click reads these prices.
            shop.config.shopMoney = new IDCount[shop.config.shopMoney_per.Length];
            for (int j = 0; j < shop.config.shopMoney_per.Length; j++)
            {
                this.moneyIcons[j].gameObject.SetActive(true);
                this.moneyLabels[j].gameObject.SetActive(true);
                shop.config.shopMoney[j] = new IDCount();
                shop.config.shopMoney[j].id = shop.config.shopMoney_per[j].id;
                // Food, wood and stone prices come from Formula.BuildingMoney for slot j, while
                // diamond copies its base count from shopMoney_per unchanged.
                switch (shop.config.shopMoney[j].id)
                {
                    case "food":
                        this.moneyIcons[j].sprite = this.sprites[0];
                        shop.config.shopMoney[j].count = Formula.BuildingMoney(shop.config, j);
                        break;

                    case "wood":
                        this.moneyIcons[j].sprite = this.sprites[1];
                        shop.config.shopMoney[j].count = Formula.BuildingMoney(shop.config, j);
                        break;

                    case "stone":
                        this.moneyIcons[j].sprite = this.sprites[2];
                        shop.config.shopMoney[j].count = Formula.BuildingMoney(shop.config, j);
                        break;

                    case "diamond":
                        this.moneyIcons[j].sprite = this.sprites[3];
                        shop.config.shopMoney[j].count = shop.config.shopMoney_per[j].count;
                        break;
                }
                this.moneyLabels[j].text = shop.config.shopMoney[j].count.ToString();
            }
            // Sold out is shown exactly when the remaining count is 0.
            this.soldOut.SetActive(shop.count == 0);
        }
    }
}
