using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 15-21 and 24-26: the village map played through the host, and the grid rules they rest on.</summary>
    public class MapTests
    {
        // The tutorial as a player goes through it: pan, zoom, merge the flowers, the shadowed gem, the sun, unlock, food.
        static readonly string[] Tutorial = { "click DirectionPanel/Root/grid/button", "key S 0.3", "wheel 1", "drag 8.5 6.5 9.5 6.5", "wait 3",
            "wheel -1", "tap 12.5 9.5", "tap 12.5 5.5", "tap 12.5 5.5", "wait 4", "tap 4.5 6.5", "wait 1", "click GamePanel/Root/Food",
            "click DirectionPanel/Root/grid/button", "click ResourceFoodDialogBoxPanel/Root/Close" };
        static readonly string[] Load = { "click GamePanel/Root/SettingPanel", "click SettingGamePanel/Root/Save", "click GamePanel/Root/SettingPanel",
            "click SettingGamePanel/Root/BackMenu", "click GameStateTitlePanel/Root/NewGame", "click LoadGamePanel/Root/grid/LoadLabel[0]/Info/Load", "wait 1", "show" };

        /// <summary>The `show` outputs of a game played after the tutorial.</summary>
        static string[] Shows(params string[] c) => Shows(Play.Game([.. Tutorial, .. c]));
        static string[] Shows(Session s) => s.Out.Split("ok\n").Where(x => x.Contains("map camera")).ToArray();
        static string[] Gm(string id, int n) => [$"set GamePanel/Root/inputField \"AddActor {id}\"", .. Enumerable.Repeat("click GamePanel/Root/GM", n)];
        static string Info(string name) => $"infoPanel/nameLabel text=\"{name}\"";
        static float[] Camera(string show) => Regex.Match(show, @"map camera ([\d.-]+),([\d.-]+) zoom=([\d.]+)").Groups.Values.Skip(1)
            .Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void CameraPansAndZoomsWithinTheMap()
        {
            string[] s = Shows(Play.Game("click DirectionPanel/Root/grid/button", "key S 0.3", "show", "wheel 1", "wheel 1", "show", "key A 4", "show", "wheel -2", "key S 3", "show"));
            Assert.True(Camera(s[0])[1] < 7.5f);
            Assert.Contains("Zoom with the mouse wheel.", s[0]);
            Assert.Equal(2, Camera(s[1])[2]);
            Assert.Equal([2.06f, 2], Camera(s[2]).Where((_, i) => i != 1));
            Assert.Equal([7.39f, 3.5f, 5], Camera(s[3]));
        }

        [Fact]
        public void SelectShowsAThingAnAnimalAndABuilding()
        {
            string[] s = Shows("tap 13.5 8.5", "show", "drag 13.5 8.5 14.5 8.5", "wait 0.2", "tap 14.5 8.5", "show", "key W 0.5", "tap 10.9 11.5", "show", "key A 1", "tap 1.5 8.5", "show");
            Assert.Contains(Info("Cat Ball"), s[0]);
            Assert.Contains(Info("Kitten"), s[1]);
            Assert.Contains("animalPowerLabel/text text=\"5/5\"", s[1]);
            Assert.Contains(Info("Village Tree"), s[2]);
            Assert.Contains("LevelUp button", s[2]);
            Assert.Contains("map hud rock_1001 1.5,8.5 NeedSunHUDLabel3D bar=0 \"0/3\"", s[3]);
        }

        [Fact]
        public void MoveByDragOrTapSqueezingANeighbour()
        {
            string[] s = Shows("drag 7.5 4.5 9.5 4.5", "tap 16.5 6.5", "tap 16.5 7.5", "drag 16.5 4.5 9.5 4.5", "wait 0.5", "show", "drag 9.5 4.5 19.5 4.5", "wait 0.5", "show");
            Assert.Contains("thing egg_1001 16.5,7.5\n", s[0]);
            Assert.Contains("thing box_1001 9.5,4.5\n", s[0]);
            Assert.Contains("thing berry_1001 8.5,4.5\n", s[0]);
            Assert.Contains("thing box_1001 17.5,4.5\n", s[1]);
        }

        [Fact]
        public void MergeOfThreeOrFiveMakesTheNextThing()
        {
            string[] s = Shows([.. Gm("cat_1001", 2), "tap 11.5 6.5", "tap 12.5 6.5", "drag 11.5 6.5 12.5 8.5", "drag 12.5 6.5 13.5 8.5", "wait 0.5", "show"]);
            Assert.Contains("thing flower_1002 9.5,6.5\n", s[0]);
            Assert.DoesNotContain("flower_1001", s[0]);
            Assert.DoesNotContain("cat_1001", s[0]);
            Assert.Equal(2, Regex.Matches(s[0], "map animal animal_cat_1").Count);
            Assert.Contains("pointLabel text=\"2\"", s[0]);
        }

        [Fact]
        public void MergeJoinsOnlySideNeighboursAndFiveWhenSet()
        {
            string[] s = Shows("drag 15.5 8.5 15.5 7.5", "drag 13.5 8.5 14.5 8.5", "set GamePanel/Root/fiveToggle on", "drag 15.5 7.5 14.5 8.5", "wait 0.5", "show",
                "set GamePanel/Root/fiveToggle off", "drag 14.5 7.5 14.5 8.5", "wait 0.5", "show");
            Assert.Equal(3, Regex.Matches(s[0], "thing cat_1001").Count);
            Assert.DoesNotContain("map animal", s[0]);
            Assert.DoesNotContain("cat_1001", s[1]);
            Assert.Contains("map animal animal_cat_1", s[1]);
        }

        [Fact]
        public void MergeFromTheListHatchesAnAnimal()
        {
            string[] s = Shows("click GamePanel/Root/downGroup/ClickTree", "show", "click AnimalCombinePanel/Root/grid/AnimalCombineGridLabel[0]/grid/AnimalCombineLabel[0]/Combine", "wait 0.2", "show");
            Assert.Equal(6, Regex.Matches(s[0], "Combine/countLabel text=\"Merge 3\"").Count);
            Assert.DoesNotContain("cat_1001", s[1]);
            Assert.Matches(@"map animal animal_cat_1 [67]\.\d+,[89]\.\d+", s[1]);
            Assert.Contains("AnimalCombineLabel(Clone)[3]/animalAnchor/Animal(Clone)", s[1]);
            Assert.DoesNotContain("AnimalCombineLabel(Clone)[3]/Combine", s[1]);
        }

        [Fact]
        public void HarvestTakesTheReadyProduceOneAClick()
        {
            string[] s = Shows("tap 7.5 8.5", "tap 7.5 8.5", "tap 7.5 8.5", "wait 0.3", "show", "wait 5", "tap 7.5 8.5", "wait 0.3", "show");
            Assert.Equal(3, Regex.Matches(s[0], "thing berry_1001").Count);
            Assert.Contains("thing berry_1001 7.5,7.5\n", s[0]);
            Assert.Equal(4, Regex.Matches(s[1], "thing berry_1001").Count);
        }

        [Fact]
        public void UseGivesResourcesAndThingsUpToTheCaps()
        {
            string[] use = Enumerable.Range(0, 21).SelectMany(_ => new[] { "click GamePanel/Root/GM", "tap 11.5 6.5", "tap 11.5 6.5", "tap 11.5 6.5" }).ToArray();
            string[] s = Shows([.. new[] { "7.5 4.5", "11.5 9.5", "16.5 4.5", "16.5 6.5", "12.5 9.5" }.SelectMany(p => new[] { "tap " + p, "tap " + p, "wait 0.3" }),
                "show", .. Gm("berry_1001", 0), .. use, "show"]);
            Assert.Contains("foodLabel text=\"105\"", s[0]);
            Assert.Contains("ResourceHUDLabel(Clone)[0]/timeLabel text=\"+5\"", s[0]);
            Assert.DoesNotContain("diamondLabel text=\"100\"", s[0]);
            Assert.Contains("thing log_1001 10.5,9.5\n", s[0]);
            Assert.Contains("thing gem_1001 16.5,5.5\n", s[0]);
            Assert.DoesNotContain("box_1001 16.5,4.5", s[0]);
            Assert.Matches(@"thing (cat|dog)_1001 16.5,6.5\n", s[0]);
            Assert.Contains("foodLabel text=\"200\"", s[1]);
            Assert.Contains("text=\"The food store is full\"", s[1]);
        }

        [Fact]
        public void SunLightsShadowedThings()
        {
            string[] s = Shows(Play.Game([.. Tutorial[..7], "show", .. Tutorial[7..], "tap 12.5 9.5", "show"]));
            Assert.Contains("thing bush_1001 11.5,9.5\n", s[0]);
            Assert.Contains("thing gem_1001 12.5,9.5 shadowed", s[0]);
            Assert.Contains("map hud gem_1001 12.5,9.5 NeedSunHUDLabel3D bar=0 \"0/1\"", s[0]);
            Assert.Contains("map hud gem_1001 12.5,9.5 NeedSunHUDLabel3D bar=1 \"1/1\"", s[1]);
            Assert.DoesNotContain("sun_1001", s[1]);
            Assert.Contains(Info("Gem"), s[1]);
        }

        [Fact]
        public void WeatherDropsFlyingThingsThatAClickPlaces()
        {
            // zoomed in, things drop at the top left of the view; each tap allows for their drift
            string[] sweep = Enumerable.Range(0, 32).Select(k => string.Format(CultureInfo.InvariantCulture, "tap {0:0.00} {1:0.00}",
                9.1 + 0.9 * (k % 4 - 1.5) + k / 30.0, 6.4 + 0.9 * (k / 4 % 4 - 1.5) - k / 30.0)).ToArray();
            string[] s = Shows(["wheel 1", "wait 31", "wheel -1", "show", .. sweep, "show"]);
            string[] off = Shows(["set GamePanel/Root/flyToggle off", "wait 31", "show"]);
            Assert.Contains("seed_1001", s[0]);
            Assert.DoesNotContain("flying", s[1]);
            Assert.DoesNotContain("seed_1001", off[0]);
        }

        [Fact]
        public void BubblesHoldThingsTillAClickAndStopMergesWhenFull()
        {
            string[] s = Shows(["key A 1", "drag 13.5 8.5 1.5 4.5", "drag 14.5 8.5 2.5 4.5", "drag 15.5 8.5 1.5 6.5", .. Gm("cat_1001", 100),
                "drag 1.5 6.5 1.5 4.5", "wait 0.5", "show", "tap 11.5 6.5", "drag 1.5 6.5 1.5 4.5", "wait 0.5", "show"]);
            Assert.Equal(100, Regex.Matches(s[0], "map bubble cat_1001").Count);
            Assert.Contains("text=\"Too many bubbles\"", s[0]);
            Assert.Contains("thing cat_1001 1.5,6.5\n", s[0]);
            Assert.Contains("thing cat_1001 11.5,6.5\n", s[1]);
            Assert.Contains("map animal animal_cat_1", s[1]);
        }

        [Fact]
        public void LoadKeepsLockedThingsInPlaceAndUnlockedLandOpen()
        {
            string[] s = Shows(Play.Game([.. Tutorial, .. Load, "tap 19.5 5.5", "show", "tap 4.5 9.5", "show"]));
            Assert.Contains("thing hovel_1001 19.5,5.5\n", s[0]);
            Assert.Contains("thing statue_1001 20.5,7.5\n", s[0]);
            Assert.Contains("thing dog_1001 10.5,1.5\n", s[0]);
            Assert.DoesNotContain("infoPanel/nameLabel", s[1]);
            Assert.Contains(Info("Dog Ball"), s[2]);
        }
    }
}
