using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 32-38: shops, lottery, storage, shelves, lock and delete, played through the host; Formula's prices.</summary>
    public class EconomyTests
    {
        const string Info = "click GamePanel/Root/infoPanel/", Draw = "click DrawPanel/Root/", Shop = "click ShopPanel/Root/grid/ItemShopLabel";
        const string BShop = "click BuildingShopPanel/Root/grid/BuildingShopLabel", Row = "click ShelvesPanel/Root/scroll/grid/ShelvesLabel";
        const string Close = "click RewardPanel/Root/Close", GM = "set GamePanel/Root/inputField AddActor ";

        /// <summary>A new game's save edited to a village past the tutorial, the tree at level 2, the item shop, building
        /// shop, ball house and basement built; loaded, then the commands.</summary>
        static string[] Village(params string[] commands)
        {
            string data = Play.NewData(), save = Path.Combine(data, "Save", "Saves", "save_0.sav");
            Play.Run(data, Play.NewGame);
            string b = string.Concat(new[] { "itemshop 4.3", "buildshop 6.5", "ballhouse 8.7", "basement 19.7" }.Select((t, i) => t.Split(' ')).Select((t, i) =>
                $"<StaticBuilding buildingState=\"Normal\" configType=\"StaticBuildingConfig\" configId=\"{t[0]}_1\" id=\"{90 + i}\" pos=\"{t[1]},11.5\" level=\"1\" />"));
            string s = Regex.Replace(File.ReadAllText(save).Replace("DirMask", "Normal"), "DirectionManager index=\"\\d+\"", "DirectionManager index=\"99\"");
            File.WriteAllText(save, Regex.Replace(s, "\"tree_1\"(.*?)level=\"1\"", "\"tree_2\"$1level=\"2\"").Replace("</StaticBuildings>", b + "</StaticBuildings>"));
            Session r = Play.Run(data, ["click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/NewGame", "click LoadGamePanel/Root/grid/LoadLabel[0]/Info/Load", "wait 1", .. commands]);
            return r.Out.Split("ok\n").Where(x => x.Contains("map camera")).ToArray();
        }

        static int Count(string show, string line) => show.Split('\n').Count(l => l.StartsWith("map thing " + line));
        static string Text(string show, string path) => Regex.Match(show, Regex.Escape(path) + " \\w+=\"?([^\"\\n]*)").Groups[1].Value;
        static string[] Ids(string show, string pattern) => Regex.Matches(show, pattern + "(\\w+)").Select(m => m.Groups[1].Value).Order().ToArray();

        [Fact]
        public void ItemShopSellsALotForFoodAndPlacesIt()
        {
            string[] s = Village("tap 4.3 11.5", Info + "Panel", "show", Shop + "[0]", "show");
            string id = Text(s[0], "ItemShopLabel[0]/iconLabel");
            int n = int.Parse(Text(s[0], "ItemShopLabel[0]/countLabel")[1..]);
            Assert.InRange(n, 1, 3);
            Assert.Contains("ItemShopLabel[3]/lockLabel", s[0]);
            Assert.Equal(100 - int.Parse(Text(s[0], "ItemShopLabel[0]/costLabel")), int.Parse(Text(s[1], "Food/foodLabel")));
            Assert.Equal(n, Count(s[1], id) - Count(s[0], id));
            Assert.Equal("x0", Text(s[1], "ItemShopLabel[0]/countLabel"));
            Assert.Contains("ItemShopLabel[0]/soldOut", s[1]);
        }

        [Fact]
        public void BuildingShopSellsABuildingAndTheNextCostsOneUnitMore()
        {
            string[] s = Village("tap 6.5 11.5", Info + "Panel", "show", BShop + "[0]", "show");
            Assert.Contains("BuildingShopLabel[0]/iconLabel sprite=hovel_1001", s[0]);
            Assert.Equal("food 20 wood 20", string.Join(" ", new[] { "0/icon", "0/label", "1/icon", "1/label" }.Select(p => Text(s[0], "[0]/money" + p))));
            Assert.Contains("BuildingShopLabel[2]/lockLabel", s[0]);
            Assert.Equal(1, Count(s[1], "hovel_1001") - Count(s[0], "hovel_1001"));
            Assert.Equal("80 80 100", $"{Text(s[1], "Food/foodLabel")} {Text(s[1], "Wood/woodLabel")} {Text(s[1], "Stone/stoneLabel")}");
            // Formula.BuildingMoney: one unit price more for each bought; the fence counts its own
            Assert.Equal("40 40 10", $"{Text(s[1], "[0]/money0/label")} {Text(s[1], "[0]/money1/label")} {Text(s[1], "[1]/money0/label")}");
        }

        [Fact]
        public void LotteryPricesFollowTheDrawCountAndRewardsComeAsBubbles()
        {
            string[] s = Village("click GamePanel/Root/downGroup/ClickDraw", "show", Draw + "Button1", "wait 1", "show", Close,
                Draw + "Button10", "wait 3", "show", Close, Draw + "Toggles/Toggle2", Draw + "Button1", "wait 1", "show");
            // Formula: a single draw costs one more each time, ten the next ten singles; machine 2 a fixed number of diamonds
            Assert.Equal("1/55 2/65 12/165 5/45", string.Join(" ", s.Select(x => Text(x, "Button1/cost") + "/" + Text(x, "Button10/cost"))));
            Assert.Equal("99 34 95", $"{Text(s[1], "Food/foodLabel")} {Text(s[2], "Food/foodLabel")} {Text(s[3], "Gas/diamondLabel")}");
            Assert.Equal("Food raffle|Diamond raffle|diamond", $"{Text(s[0], "DrawPanel(Clone)/Root/nameLabel")}|{Text(s[3], "DrawPanel(Clone)/Root/nameLabel")}|{Text(s[3], "Button1/icon")}");
            string[] one = Ids(s[1], "RewardLabel\\[\\d\\]/grid/iconLabel sprite="), ten = Ids(s[2], "RewardLabel\\[\\d\\]/grid/iconLabel sprite=");
            Assert.Single(one);
            Assert.Equal(10, ten.Length);
            Assert.Equal(one, Ids(s[1], "map bubble "));
            Assert.Equal(one.Concat(ten).Order(), Ids(s[2], "map bubble "));
            Assert.Contains(Ids(s[3], "RewardLabel\\[\\d\\]/grid/iconLabel sprite=")[0], new[] { "flower_1003", "egg_1001", "sun_1002", "juicer_1001" });
        }

        [Fact]
        public void StoredThingsGoToTheShelvesOrTheBasementAndComeBack()
        {
            string[] s = Village("show", "tap 13.5 8.5", Info + "Bag", "tap 16.5 4.5", Info + "Bag", "show", "click GamePanel/Root/downGroup/ClickBag", "show",
                "tap 103.5 2.5", Info + "UnSave", "show", "click GamePanel/Root/cityButton", "show");
            Assert.Equal((-1, -1), (Count(s[1], "cat_1001") - Count(s[0], "cat_1001"), Count(s[1], "box_1001") - Count(s[0], "box_1001")));
            Assert.Contains("map camera 104,3", s[2]);
            Assert.Contains("map thing box_1001 103.5,2.5", s[2]);
            Assert.DoesNotContain("map thing", s[3]);
            Assert.Contains("map camera 12,7.5", s[4]);
            Assert.Equal(Count(s[0], "box_1001"), Count(s[4], "box_1001"));
        }

        [Fact]
        public void ShelvesSwapSelectGiveBackAndUnlockARow()
        {
            // a cat, then a dog on the shelves; the dog dragged from slot 1 to slot 0 (at the screen spot of slot 0)
            string[] s = Village("tap 13.5 8.5", Info + "Bag", GM + "dog_1001", "click GamePanel/Root/GM", "tap 11.5 6.5", "tap 11.5 6.5", Info + "Bag",
                "tap 8.7 11.5", Info + "Panel", Row + "[0]/Unlock/Slot1 MouseDown", "tap 8.3 9.35", Row + "[0]/Unlock/Slot0", "show",
                "click ShelvesPanel/Root/infoPanel/Get", "show", Row + "[2]/Lock/Buy", "show", "click DialogBoxPanel/Root/Button0", "show");
            Assert.Contains("ShelvesPanel(Clone)/Root/infoPanel/nameLabel text=\"Dog Ball\"", s[0]);
            Assert.Contains("[0]/Unlock/Slot0/anchor/Item(Clone)", s[0]);
            Assert.Contains("[0]/Unlock/Slot1/anchor/Item(Clone)", s[0]);
            Assert.DoesNotContain("Slot0/anchor/Item(Clone)", s[1]);
            Assert.Contains("Slot1/anchor/Item(Clone)", s[1]);
            Assert.Equal(1, Count(s[1], "dog_1001") - Count(s[0], "dog_1001"));
            Assert.Contains("DialogBoxPanel(Clone)/Root/info text=\"Cost in diamonds: 10\"", s[2]);
            Assert.Contains("ShelvesLabel(Clone)[2]/Unlock/Slot4", s[3]);
            Assert.Contains("ShelvesLabel(Clone)[3]/Lock/Buy", s[3]);
            Assert.Equal("90", Text(s[3], "Gas/diamondLabel"));
        }

        [Fact]
        public void LockedThingNeitherMovesNorMerges()
        {
            string[] s = Village("tap 8.5 6.5", Info + "Lock", "drag 8.5 6.5 8.5 8.5", "drag 10.5 6.5 9.5 6.5", "wait 1", "show",
                "tap 8.5 6.5", Info + "Lock", "wait 1", "show", "drag 9.5 5.5 9.5 6.5", "wait 2", "show");
            Assert.Contains("textLabel text=\"Locked\"", s[0]);
            Assert.Contains("map thing flower_1001 8.5,6.5 locked", s[0]);
            Assert.Equal(3, Count(s[0], "flower_1001"));
            Assert.Contains("textLabel text=\"Unlocked\"", s[1]);
            Assert.Equal(0, Count(s[2], "flower_1001"));
            Assert.Contains("map thing flower_1002 9.5,6.5", s[2]);
        }

        [Fact]
        public void DeleteAsksFirstFromLevelFive()
        {
            string[] s = Village("tap 7.5 4.5", Info + "Delete", GM + "flower_1005", "click GamePanel/Root/GM", "tap 11.5 6.5", "tap 11.5 6.5", Info + "Delete", "show",
                "click DialogBoxPanel/Root/Button1", "show", "tap 11.5 6.5", "tap 11.5 6.5", Info + "Delete", "click DialogBoxPanel/Root/Button0", "show");
            Assert.Equal(0, Count(s[0], "berry_1001 7.5,4.5"));
            Assert.Contains("DialogBoxPanel(Clone)/Root/info text=\"Delete this thing?\"", s[0]);
            Assert.Contains("map thing flower_1005 11.5,6.5", s[1]);
            Assert.Equal(0, Count(s[2], "flower_1005"));
        }

        [Fact]
        public void ShortOfFoodOrDiamondsNothingIsPaidOrGiven()
        {
            string[] buys = Enumerable.Range(0, 3).SelectMany(i => new[] { $"{Shop}[{i}]", "show" }).ToArray();
            string[] s = Village(["click GamePanel/Root/downGroup/ClickDraw", Draw + "Button10", Close, Draw + "Button10", "show",
                Draw + "Toggles/Toggle2", Draw + "Button10", Close, Draw + "Button10", Close, Draw + "Button10", "wait 1", "show",
                Draw + "Toggles/Toggle1", Draw + "Button1", Close, Draw + "Button1", Close, Draw + "Button1", Close, Draw + "Close", "wait 3",
                "tap 6.5 11.5", Info + "Panel", BShop + "[0]", "show", "click BuildingShopPanel/Root/Close", "tap 8.7 11.5", Info + "Panel",
                Row + "[2]/Lock/Buy", "click DialogBoxPanel/Root/Button0", Row + "[3]/Lock/Buy", "click DialogBoxPanel/Root/Button0", "show",
                "click DialogBoxPanel/Root/Button0", "click ShelvesPanel/Root/Close", "wait 3", "tap 4.3 11.5", Info + "Panel", .. buys, "wait 121", .. buys]);
            Assert.Equal("45 10", $"{Text(s[0], "Food/foodLabel")} {Text(s[1], "Gas/diamondLabel")}");
            Assert.Contains("textLabel text=\"Not enough food\"", s[0]);
            Assert.Contains("textLabel text=\"Not enough diamonds\"", s[1]);
            // food 9: the hovel (20) is refused, nothing placed, no wood taken
            Assert.Contains("textLabel text=\"Not enough food\"", s[2]);
            Assert.Equal("9 100", $"{Text(s[2], "Food/foodLabel")} {Text(s[2], "Wood/woodLabel")}");
            Assert.Equal(Count(s[1], "hovel_1001"), Count(s[2], "hovel_1001"));
            // 10 diamonds open row 2; row 3 (20) is refused
            Assert.Contains("DialogBoxPanel(Clone)/Root/info text=\"Not enough diamonds\"", s[3]);
            Assert.Contains("ShelvesLabel(Clone)[3]/Lock/Buy", s[3]);
            Assert.Equal("0", Text(s[3], "Gas/diamondLabel"));
            // six lots of at least 2 food each can't all be paid from 9
            Assert.Contains(s.Skip(4), x => x.Contains("textLabel text=\"Not enough food\""));
            Assert.All(s.Skip(4), x => Assert.InRange(int.Parse(Text(x, "Food/foodLabel")), 0, 9));
        }
    }
}
