using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 32-38: shops, lottery, storage, shelves, lock and delete, played through the host; Formula's prices.</summary>
    public class EconomyTests
    {
        const string Info = "click GamePanel/Root/infoPanel/", Draw = "click DrawPanel/Root/", Shop = "click ShopPanel/Root/grid/ItemShopLabel";
        const string BShop = "click BuildingShopPanel/Root/grid/BuildingShopLabel[0]", Row = "click ShelvesPanel/Root/scroll/grid/ShelvesLabel";
        const string Close = "click RewardPanel/Root/Close", Yes = "click DialogBoxPanel/Root/Button0", Gm = "click GamePanel/Root/GM";
        /// <summary>
        /// Reward is a regex pattern with escaped brackets, for use with Ids.
        /// </summary>
        const string Food = "Food/foodLabel", Gas = "Gas/diamondLabel", NoFood = "text=\"Not enough food\"", Reward = "RewardLabel\\[\\d\\]/grid/iconLabel sprite=";

        /// <summary>A new game played: tutorial (flying drops off), three cats merged (a kitten, 1 point), area 1 opened (its hovel soon
        /// takes the kitten off the ground), item shop, building shop, ball house and basement built, panels closed, tree to 2, camera back.</summary>
        static readonly string[] Route = [.. Play.NewGame, "set GamePanel/Root/flyToggle off", .. Play.Tutorial, "drag 13.5 8.5 14.5 8.5",
            "wait 3", "click NewItemPanel/Root/Close", "tap 19.5 6.5",
            .. "4.3 6.5 8.7 19.7".Split(' ').SelectMany(x => new[] { $"tap {x} 11.5", "wait 7", $"tap {x} 11.5", "wait 10" }),
            "click HintPanel/Root/Close", "click NewItemPanel/Root/Close", "click GamePanel/Root/downGroup/VillagePanel", "click VillagePanel/Root/Sure", "wait 4", "key S 0.3"];

        /// <summary>Shows of that village (100 of each resource), played with the commands.</summary>
        static string[] Village(params string[] commands) =>
            Play.Run(Play.NewData(), [.. Route, .. commands]).Out.Split("ok\n").Where(x => x.Contains("map camera")).ToArray();
        /// <summary>
        /// The input field is set once, and each GM click adds one thing.
        /// </summary>
        static string[] Add(string thing, int n) => ["set GamePanel/Root/inputField AddActor " + thing, .. Enumerable.Repeat(Gm, n)];

        /// <summary>
        /// Counts the lines starting with "map thing " plus the prefix, so an empty prefix counts
        /// every thing.
        /// </summary>
        static int Count(string show, string line) => show.Split('\n').Count(l => l.StartsWith("map thing " + line));
        /// <summary>
        /// Gives each path's value after its "key=", without quotes, joined by spaces. A missing
        /// path gives an empty value, so "id x2 5" is three values.
        /// </summary>
        static string T(string show, params string[] paths) => string.Join(" ", paths.Select(p => Regex.Match(show, Regex.Escape(p) + " \\w+=\"?([^\"\\n]*)").Groups[1].Value));
        /// <summary>
        /// The values are sorted, so lists are compared as multisets.
        /// </summary>
        static string[] Ids(string show, string pattern) => Regex.Matches(show, pattern + "(\\w+)").Select(m => m.Groups[1].Value).Order().ToArray();
        static void Has(string show, params string[] parts) { foreach (string p in parts) Assert.Contains(p, show); }

        [Fact]
        public void ItemShopSellsALotForFoodAndPlacesIt()
        {
            string[] s = Village("tap 4.3 11.5", Info + "Panel", "show", Shop + "[0]", "show");
            // "x2" becomes "2", leaving lot as id, count and cost.
            string[] lot = T(s[0], "Label[0]/iconLabel", "Label[0]/countLabel", "Label[0]/costLabel").Replace(" x", " ").Split(' ');
            Assert.InRange(int.Parse(lot[1]), 1, 3);
            Assert.Equal(int.Parse(lot[1]), Count(s[1], lot[0]) - Count(s[0], lot[0]));
            Assert.Equal(100 - int.Parse(lot[2]), int.Parse(T(s[1], Food)));
            Assert.True(s[0].Contains("ItemShopLabel[3]/lockLabel") && s[1].Contains("ItemShopLabel[0]/soldOut"));
        }

        [Fact]
        public void BuildingShopSellsABuildingAndTheNextCostsOneUnitMore()
        {
            string[] s = Village("tap 6.5 11.5", Info + "Panel", "show", BShop, "show");
            // A hovel costs 20 of each; once it is bought, 80 food and 80 wood remain and the next
            // hovel costs 40. The fence still costs 10.
            Assert.Equal("hovel_1001 food 20 wood 20", T(s[0], "Label[0]/iconLabel", "[0]/money0/icon", "[0]/money0/label", "[0]/money1/icon", "[0]/money1/label"));
            Assert.Equal(1, Count(s[1], "hovel_1001") - Count(s[0], "hovel_1001"));
            // Formula.BuildingMoney: a unit price more for each bought; the fence counts its own
            Assert.Equal("80 80 40 40 10", T(s[1], Food, "Wood/woodLabel", "[0]/money0/label", "[0]/money1/label", "[1]/money0/label"));
        }

        [Fact]
        public void LotteryPricesFollowTheDrawCountAndRewardsComeAsBubbles()
        {
            string[] s = Village("click GamePanel/Root/downGroup/ClickDraw", "show", Draw + "Button1", "wait 1", "show", Close,
                Draw + "Button10", "wait 3", "show", Close, Draw + "Toggles/Toggle2", Draw + "Button1", "wait 1", "show");
            // Formula: a draw costs one more each time, ten the next ten; machine 2 fixed diamonds
            Assert.Equal("1 55 2 65 12 165 5 45", string.Join(" ", s.Select(x => T(x, "Button1/cost", "Button10/cost"))));
            // 55 is 1 + ... + 10; after one draw, ten cost 2 to 11, which is 65; after eleven, ten
            // cost 12 to 21, which is 165. Food falls from 100 to 99 and then to 34, and diamonds
            // fall from 100 to 95.
            Assert.Equal("99 34 95 Diamond raffle diamond", string.Join(" ", T(s[1], Food), T(s[2], Food), T(s[3], Gas, "DrawPanel(Clone)/Root/nameLabel", "Button1/icon")));
            string[] one = Ids(s[1], Reward), ten = Ids(s[2], Reward);
            Assert.Equal((1, 10), (one.Length, ten.Length));
            // Every reward drawn stands on the map as a bubble.
            Assert.Equal(one, Ids(s[1], "map bubble "));
            Assert.Equal(one.Concat(ten).Order(), Ids(s[2], "map bubble "));
        }

        [Fact]
        public void StoredThingsGoToTheShelvesOrTheBasementAndComeBack()
        {
            // three dog balls (two in locked area 2) and two boxes at first
            string[] s = Village("tap 4.5 9.5", Info + "Bag", "tap 16.5 4.5", Info + "Bag", "show", "click GamePanel/Root/downGroup/ClickBag", "show",
                "tap 103.5 2.5", Info + "UnSave", "show", "click GamePanel/Root/cityButton", "show");
            Has(s[1] + s[3], "map camera 104,3", "map thing box_1001 103.5,2.5", "map camera 12,7.5");
            // Once stored, the dog balls drop from 3 to 2 and the boxes from 2 to 1. After the box
            // is taken out, the bag view lists no thing and the village counts two boxes again.
            Assert.Equal((2, 1, 0, 2), (Count(s[0], "dog_1001"), Count(s[0], "box_1001"), Count(s[2], ""), Count(s[3], "box_1001")));
        }

        [Fact]
        public void ShelvesSwapSelectGiveBackAndUnlockARow()
        {
            // a cat (from a GM bubble), then the dog ball stored; the dog selected in slot 1, then dragged to the screen spot of slot 0 (Get takes it from there)
            string[] s = Village([.. Add("cat_1001", 1), "tap 11.5 6.5", "tap 11.5 6.5", Info + "Bag", "tap 4.5 9.5", Info + "Bag",
                "tap 8.7 11.5", Info + "Panel", Row + "[0]/Unlock/Slot1", Row + "[0]/Unlock/Slot1 MouseDown", "tap 8.3 9.35", "show",
                "click ShelvesPanel/Root/infoPanel/Get", "show", Row + "[2]/Lock/Buy", "show", Yes, "show"]);
            Has(s[0], "infoPanel/nameLabel text=\"Dog Ball\"", "Slot0/anchor/Item", "Slot1/anchor/Item");
            // Get empties slot 0 and puts one more dog ball on the map.
            Assert.True(!s[1].Contains("Slot0/anchor/Item") && s[1].Contains("Slot1/anchor/Item") && Count(s[1], "dog_1001") == Count(s[0], "dog_1001") + 1);
            // Row 2 costs 10 diamonds, leaving 100 - 10 = 90.
            Has(s[2] + s[3], "info text=\"Cost in diamonds: 10\"", "ShelvesLabel(Clone)[2]/Unlock/Slot4", "diamondLabel text=\"90\"");
        }

        [Fact]
        public void LockedThingNeitherMovesNorMerges()
        {
            // three flowers from GM bubbles at 11.5,5.5, 11.5,6.5 (locked) and 12.5,6.5
            string[] s = Village([.. Add("flower_1001", 3), "tap 11.5 5.5", "tap 11.5 6.5", "tap 12.5 6.5", "tap 11.5 6.5", Info + "Lock",
                "drag 11.5 6.5 13.5 8.5", "drag 12.5 6.5 11.5 5.5", "wait 1", "show", "tap 11.5 6.5", Info + "Lock", "wait 1", "show",
                "drag 10.5 5.5 11.5 5.5", "wait 2", "show"]);
            Has(s[0] + s[1], "text=\"Locked\"", "map thing flower_1001 11.5,6.5 locked", "text=\"Unlocked\"");
            // Only after the unlock do the three flower_1001 merge into one flower_1002 at
            // 11.5,5.5.
            Assert.Equal((3, 1), (Count(s[0], "flower_1001") - Count(s[2], "flower_1001"), Count(s[2], "flower_1002 11.5,5.5")));
        }

        [Fact]
        public void DeleteAsksFirstFromLevelFive()
        {
            string[] s = Village(["tap 7.5 4.5", Info + "Delete", .. Add("flower_1005", 1), "tap 11.5 6.5", "tap 11.5 6.5",
                Info + "Delete", "show", "click DialogBoxPanel/Root/Button1", "show", "tap 11.5 6.5", "tap 11.5 6.5", Info + "Delete", Yes, "show"]);
            Has(s[0], "info text=\"Delete this thing?\"");
            // The level-1 berry is deleted without a question. Button1 keeps flower_1005, and Yes
            // deletes it.
            Assert.Equal((0, 1, 0), (Count(s[0], "berry_1001 7.5,4.5"), Count(s[1], "flower_1005"), Count(s[2], "flower_1005")));
        }

        [Fact]
        public void ShortOfFoodOrDiamondsNothingIsPaidOrGiven()
        {
            // Each pass buys from three slots, with a show after each, so s[4] to s[9] are the
            // shop shows.
            string[] buys = Enumerable.Range(0, 3).SelectMany(i => new[] { $"{Shop}[{i}]", "show" }).ToArray();
            // The first ten draws leave 45 food, and the next ten, costing 155, are refused. Three
            // single draws at 11, 12 and 13 then bring food to 9.
            string[] s = Village(["click GamePanel/Root/downGroup/ClickDraw", Draw + "Button10", Close, Draw + "Button10", "show",
                Draw + "Toggles/Toggle2", Draw + "Button10", Close, Draw + "Button10", Close, Draw + "Button10", "wait 1", "show",
                Draw + "Toggles/Toggle1", Draw + "Button1", Close, Draw + "Button1", Close, Draw + "Button1", Close, Draw + "Close", "wait 3",
                "tap 6.5 11.5", Info + "Panel", BShop, "show", "click BuildingShopPanel/Root/Close", "tap 8.7 11.5", Info + "Panel",
                Row + "[2]/Lock/Buy", Yes, Row + "[3]/Lock/Buy", Yes, "show", Yes, "click ShelvesPanel/Root/Close", "wait 3",
                "tap 4.3 11.5", Info + "Panel", .. buys, "wait 121", .. buys]);
            // Machine 2's ten draws cost 45 diamonds: 100 - 45 - 45 = 10, so the third set of ten
            // is refused.
            Has(s[0] + s[1], NoFood, "foodLabel text=\"45\"", "text=\"Not enough diamonds\"", "diamondLabel text=\"10\"");
            // food 9: the hovel (20) refused, nothing placed or taken
            Has(s[2], NoFood, "foodLabel text=\"9\"", "woodLabel text=\"100\"");
            // The refused hovel is not placed.
            Assert.Equal(Count(s[1], "hovel_1001"), Count(s[2], "hovel_1001"));
            // 10 diamonds open row 2, row 3 (20) refused
            Has(s[3], "info text=\"Not enough diamonds\"", "diamondLabel text=\"0\"", "ShelvesLabel(Clone)[3]/Lock/Buy");
            // six lots of 2 food or more can't all be paid from 9
            Assert.Contains(s.Skip(4), x => x.Contains(NoFood));
            // No shop show ever has food below 0 or above 9, even after the 121 s wait.
            Assert.All(s.Skip(4), x => Assert.InRange(int.Parse(T(x, Food)), 0, 9));
        }
    }
}
