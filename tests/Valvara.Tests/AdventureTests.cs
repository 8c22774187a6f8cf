using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 39-42: the tower's maps, exploring them, the trade port and the trade friend's rewards, played through the host.</summary>
    public class AdventureTests
    {
        /// <summary>A new game through the tutorial, three cats merged (a kitten), then the plot at x built: the tower at 13.1, the port at 15.3.</summary>
        static string[] Built(string x, params string[] then) => [.. Play.NewGame, .. Play.Tutorial, "drag 13.5 8.5 14.5 8.5", "wait 3",
            "click NewItemPanel/Root/Close", $"tap {x} 11.5", "wait 7", $"tap {x} 11.5", "wait 7", .. then];
        /// <summary>
        /// Port ends in a slash so that Need and the action names can append a path below the first
        /// port label.
        /// </summary>
        const string Tower = "click GamePanel/Root/downGroup/towerButton", Cat = "click OverLookTowerPanel/Root/animalGrid/AnimalToggleLabel",
            Go = "click OverLookTowerPanel/Root/StartTower", Maps = "click ExploringlyPanel/Root/grid/ExploringlyLabel", GM = "click GamePanel/Root/GM",
            Pan = "key D 1", Pan2 = "key S 0.5", Port = "click TardePortPanel/Root/grid/TardePortLabel[0]/";
        static string Need(int i) => Port + "infoLabel/grid/LogisticsLabel[" + i + "]";
        static string Add(string what) => "set GamePanel/Root/inputField " + what;
        /// <summary>
        /// Host replies are split on "ok\n". Only chunks naming GamePanel(Clone) are kept, so s[i]
        /// is taken to be the reply to the i-th "show" in the script.
        /// </summary>
        static string[] Shows(Session s) => s.Out.Split("ok\n").Where(x => x.Contains("GamePanel(Clone)")).ToArray();
        /// <summary>
        /// A label missing from the show leaves Groups[1] empty, so int.Parse throws instead of
        /// giving 0.
        /// </summary>
        static int Value(string show, string label) => int.Parse(Regex.Match(show, label + " text=\"(\\d+)\"").Groups[1].Value);
        /// <summary>
        /// The pattern is a regex and is not escaped here, so callers escape brackets themselves,
        /// as in "LogisticsLabel\\[\\d\\]".
        /// </summary>
        static int Count(string show, string what) => Regex.Matches(show, what).Count;

        [Fact]
        public void TowerFindsMapsForFoodUntilItIsFull()
        {
            // start pressed before an animal is picked: nothing happens
            Session x = Play.Run(Play.NewData(), Built("13.1", Tower, Go, Cat, "show", Go, "show", "wait 7", Pan, Pan2, "tap 24.5 4", "show",
                "click ExploringlyPanel/Root/Close", Tower, Go, "wait 7", Tower, Go, "show"));
            string[] s = Shows(x);
            Assert.DoesNotContain("error", x.Out);
            Assert.Contains("OverLookTowerPanel(Clone)/Root/costLabel text=\"5\"", s[0]);
            Assert.Contains("maps/map1/icon sprite=map_2", s[0]);
            // s[0] comes after the early start and the pick, and s[1] after the start that counts,
            // so exactly one trip of 5 food lies between them.
            Assert.Equal(Value(s[0], "foodLabel") - 5, Value(s[1], "foodLabel"));
            Assert.Contains("towerButton/progress/towerSlider", s[1]);
            Assert.Contains("ExploringlyLabel(Clone)/Accept button", s[2]);
            Assert.Contains("limitLabel text=\"1/2\"", s[2]);
            Assert.Contains("No room for another map", s[3]);
            // Two trips are paid at 5 each. The third, with the limit at 2/2, is refused and
            // charges nothing: 10 in all.
            Assert.Equal(Value(s[0], "foodLabel") - 10, Value(s[3], "foodLabel"));
        }

        [Fact]
        public void MapIsExploredByAnimalsWithEnoughPointsAndPaysInBubbles()
        {
            string pick = "click TickGrassPanel/Root/animalGrid/AnimalButtonLabel[0]", work = "click TickGrassPanel/Root/StartWork";
            // a dog too (three merged), so that either map the kitten may find can be explored: map_1 takes one animal of 1 point, map_2 two of 2
            string[] s = Shows(Play.Run(Play.NewData(), Built("13.1", Tower, Cat, Go, Add("AddActor dog_1001"), GM, GM, GM, "tap 11.5 5.5", "tap 11.5 6.5",
                "tap 12.5 6.5", "drag 11.5 5.5 11.5 6.5", "wait 7", Pan, Pan2, "tap 24.5 4", Maps + "/Accept", work, "show", pick, pick, work, "show",
                "wait 23", Maps + "/Complete", "show", "click CompleteExplorePanel/Root/Close", "show")));
            // Work was started before any animal was picked.
            Assert.Contains("Not enough points", s[0]);
            Assert.DoesNotContain("map animal animal_cat_1", s[1]);
            Assert.Contains("sliderBack/sliderValue", s[1]);
            // This is the reward screen shown after "Complete".
            Assert.Contains("CompleteExplorePanel(Clone)/Root/reward3/countLabel text=\"1\"", s[2]);
            Assert.True(Count(s[3], "map bubble") >= 3);
            Assert.Contains("map animal animal_cat_1", s[3]);
        }

        [Fact]
        public void FoundMapsKeepTheirMarkersOverALoadAndDeleteAsksFirst()
        {
            string data = Play.NewData();
            // The save goes into the same data folder, so the second Run below continues this game
            // instead of a new one.
            Play.Run(data, Built("13.1", Tower, Cat, Go, "wait 7", Tower, Go, "wait 7", "click GamePanel/Root/SettingPanel", "click SettingGamePanel/Root/Save"));
            string[] s = Shows(Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/continueGameButton", "wait 1", Pan, Pan2,
                "tap 24.5 6", "show", Maps + "[0]/Delete", "show", "click DialogBoxPanel/Root/Button1", "show", Maps + "[0]/Delete",
                "click DialogBoxPanel/Root/Button0", "show", "click ExploringlyPanel/Root/Close", "tap 24.5 4", "show"));
            Assert.Contains("limitLabel text=\"2/2\"", s[0]);
            // Delete only asks. The limit has to stay 2/2 until the dialog is answered.
            Assert.Contains("info text=\"Give up this map?\"", s[1]);
            // Button1 declines, so both maps remain.
            Assert.Contains("limitLabel text=\"2/2\"", s[2]);
            // Button0 confirms, so one map is gone.
            Assert.Contains("limitLabel text=\"1/2\"", s[3]);
            Assert.DoesNotContain("ExploringlyPanel(Clone)/Root", s[4]);
        }

        [Fact]
        public void ShipTakesTheGoodsAndBringsBackBubblesAndFriendship()
        {
            string[] s = Shows(Play.Run(Play.NewData(), Built("15.3", Add("AddActor flower_1002"), GM, GM, GM, GM, "tap 11.5 5.5", "tap 11.5 6.5",
                "tap 11.5 7.5", "tap 12.5 6.5", "click GamePanel/Root/downGroup/tradeButton", Port + "selectLabel", "show",
                "click TardePortSelectPanel/Root/grid/TardePortSelectLabel[0]/infoGroup/Select", Port + "sendButton", "show",
                Need(0), Need(1), Need(2), Need(3), "show", Port + "sendButton", "show", "wait 11", Need(0), "show")));
            Assert.Contains("TardePortSelectLabel(Clone)[1]/lockedGroup/lockedText text=\"Needs friendship level 2\"", s[0]);
            Assert.DoesNotContain("TardePortSelectLabel(Clone)[1]/infoGroup", s[0]);
            Assert.Contains("TardePortLabel(Clone)[0]/sendButton button", s[1]);
            Assert.Equal(4, Count(s[2], "LogisticsLabel\\[\\d\\]/selectLabel"));
            // These are the needs filled with food or wood. The rest of the four are filled with
            // flower_1002 things.
            int goods = Count(s[1], "LogisticsLabel\\[\\d\\]/iconLabel sprite=(food|wood)");
            // Each food or wood need takes 20 of the combined stock. For example, with goods = 1
            // the sum drops by 20.
            Assert.Equal(Value(s[1], "foodLabel") + Value(s[1], "woodLabel") - 20 * goods, Value(s[2], "foodLabel") + Value(s[2], "woodLabel"));
            // Each other need takes one flower. For example, with goods = 1, three flowers leave
            // the map.
            Assert.Equal(Count(s[1], "map thing flower_1002") - (4 - goods), Count(s[2], "map thing flower_1002"));
            Assert.Contains("TardePortLabel(Clone)[0]/sendLabel/sendValue", s[3]);
            Assert.Contains("TardePortPanel(Clone)/Root/lvLabel text=\"2\"", s[4]);
            Assert.True(Count(s[4], "map bubble") >= 4);
        }

        [Fact]
        public void FriendRewardIsClaimedOnceAtAReachedLevel()
        {
            string fav = "click FavorabilityPanel/Root/grid/FavorabilityLabel";
            Session x = Play.Run(Play.NewData(), Built("15.3", Add("AddFriend 10"), GM, "click GamePanel/Root/downGroup/tradeButton",
                "click TardePortPanel/Root/LevelUp", "show", fav + "[1]/button", fav + "[0]/button", "show", fav + "[0]/button"));
            string[] s = Shows(x);
            Assert.Contains("FavorabilityLabel(Clone)[0]/button/buttonLabel text=\"Get\"", s[0]);
            // Level 1 is reached with the 10 friendship added, while the second reward stays
            // locked.
            Assert.Contains("FavorabilityLabel(Clone)[1]/button button(disabled)", s[0]);
            Assert.Contains("FavorabilityLabel(Clone)[1]/button/buttonLabel text=\"Locked\"", s[0]);
            Assert.Contains("FavorabilityLabel(Clone)[0]/button/buttonLabel text=\"Owned\"", s[1]);
            Assert.Equal(1, Count(s[1], "map bubble egg_1001"));
            // The third click hits the owned reward. The host reports it as an error instead of
            // paying twice.
            Assert.Contains("error: FavorabilityPanel/Root/grid/FavorabilityLabel[0]/button is not interactable", x.Out);
        }
    }
}
