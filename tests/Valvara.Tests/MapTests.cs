using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 15-21, 24-26: the village map played through the host, and the grid rules they rest on.</summary>
    public class MapTests
    {
        const string Menu = "click GamePanel/Root/SettingPanel";

        /// <summary>The tutorial played, then the view down over the open area.</summary>
        static readonly string[] Village = [.. Play.Tutorial, "key S 0.6", "wait 2"];
        /// <summary>
        /// Runs the given commands after the tutorial and the pan down over the open area.
        /// </summary>
        static string[] Shows(params string[] c) => Shows(Play.Game([.. Village, .. c]));
        /// <summary>
        /// Only show answers carry the camera line.
        /// </summary>
        static string[] Shows(Session s) => s.Out.Split("ok\n").Where(x => x.Contains("map camera")).ToArray();
        /// <summary>
        /// With n = 0 this only fills the input field. Callers then click GM themselves.
        /// </summary>
        static string[] Gm(string id, int n) => [$"set GamePanel/Root/inputField \"AddActor {id}\"", .. Enumerable.Repeat("click GamePanel/Root/GM", n)];
        static string Info(string name) => $"infoPanel/nameLabel text=\"{name}\"";
        static int Count(string s, string pattern) => Regex.Matches(s, pattern).Count;
        static void Has(string s, params string[] parts) { foreach (string p in parts) Assert.Contains(p, s); }
        /// <summary>
        /// Returns x, y and zoom, parsed with the invariant culture so "." reads as the decimal
        /// point.
        /// </summary>
        static float[] Camera(string show) => Regex.Match(show, @"camera ([\d.-]+),([\d.-]+) zoom=([\d.]+)").Groups.Values.Skip(1)
            .Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void CameraPansAndZoomsWithinTheMap()
        {
            string[] s = Shows(Play.Game(Play.Tutorial[0], "key S 0.3", "show", "wheel 1", "wheel 1", "show", "key A 4", "show", "wheel -2", "key S 3", "show",
                "drag 10 3.5 6 3.5 right", "wait 2", "show", "drag 6 3.5 10 3.5 right", "wait 2", "show"));
            Assert.True(Camera(s[0])[1] < 7.5f);
            Has(s[0], "Zoom with the mouse wheel.");
            Assert.Equal(2, Camera(s[1])[2]);
            // Holding A for 4 s stops at x 2.06 at zoom 2. y is left out of the check.
            Assert.Equal([2.06f, 2], Camera(s[2]).Where((_, i) => i != 1));
            // The wheel back and S held for 3 s stop at 7.39,3.5 with zoom 5.
            Assert.Equal([7.39f, 3.5f, 5], Camera(s[3]));
            // the right button drags the map: the camera goes against the pointer, and back
            Assert.True(Camera(s[4])[0] > 10 && Camera(s[5])[0] < Camera(s[4])[0] - 3, s[4] + s[5]);
        }

        [Fact]
        public void SelectShowsAThingAnAnimalAndABuilding()
        {
            string[] s = Shows("tap 13.5 8.5", "show", "drag 13.5 8.5 14.5 8.5", "tap 14.5 8.5", "show", "key W 0.5", "tap 10.9 11.5", "show", "key A 1", "tap 1.5 8.5", "show");
            Has(s[0], Info("Cat Ball"));
            Has(s[1], Info("Kitten"), "animalPowerLabel/text text=\"5/5\"");
            Has(s[2], Info("Village Tree"));
            Has(s[3], "hud rock_1001 1.5,8.5 NeedSunHUDLabel3D bar=0 \"0/3\"");
        }

        [Fact]
        public void MoveByDragOrTapSqueezingANeighbour()
        {
            string[] s = Shows("drag 7.5 4.5 9.5 4.5", "tap 16.5 6.5", "tap 16.5 7.5", "drag 16.5 4.5 9.5 4.5", "wait 0.5", "show", "drag 9.5 4.5 19.5 4.5", "wait 0.5", "show");
            // The egg moves by select-then-tap. The box dragged onto the berry's cell pushes the
            // berry one cell left, to 8.5,4.5.
            Has(s[0], "egg_1001 16.5,7.5\n", "box_1001 9.5,4.5\n", "berry_1001 8.5,4.5\n");
            // A drag to 19.5 drops the box at 17.5, short of its target.
            Has(s[1], "box_1001 17.5,4.5\n");
        }

        [Fact]
        public void MergeOfThreeOrFiveMakesTheNextThing()
        {
            // Five cat balls merge into two animals, and the merged flowers become flower_1002 at
            // the drop cell.
            string[] s = Shows([.. Gm("cat_1001", 2), "tap 11.5 6.5", "tap 12.5 6.5", "drag 11.5 6.5 12.5 8.5", "drag 12.5 6.5 13.5 8.5", "wait 0.5", "show"]);
            Has(s[0], "flower_1002 9.5,6.5\n", "pointLabel text=\"2\"", "NewItemPanel(Clone)/Root/iconLabel sprite=animal_cat_1");
            Assert.Equal(0, Count(s[0], "thing (flower|cat)_1001 1"));
            Assert.Equal(2, Count(s[0], "animal animal_cat_1"));
        }

        [Fact]
        public void MergeJoinsOnlySideNeighboursAndFiveWhenSet()
        {
            string[] s = Shows("drag 15.5 8.5 15.5 7.5", "drag 13.5 8.5 14.5 8.5", "set GamePanel/Root/fiveToggle on", "drag 15.5 7.5 14.5 8.5", "wait 0.5", "show",
                "set GamePanel/Root/fiveToggle off", "drag 14.5 7.5 14.5 8.5", "wait 0.5", "show");
            // With five on, three side-by-side cats stay unmerged.
            Assert.Equal(3, Count(s[0], "thing cat_1001"));
            Assert.DoesNotContain("map animal", s[0]);
            // With five off, the next drag merges them all.
            Assert.Equal(0, Count(s[1], "thing cat_1001"));
            Has(s[1], "animal animal_cat_1");
        }

        [Fact]
        public void MergeFromTheListHatchesAnAnimal()
        {
            const string Label = "AnimalCombineLabel(Clone)[3]/";
            string[] s = Shows("click GamePanel/Root/downGroup/ClickTree", "show", "click AnimalCombinePanel/Root/grid/AnimalCombineGridLabel[0]/grid/AnimalCombineLabel[0]/Combine", "wait 0.2", "show");
            // Six list entries each offer "Merge 3".
            Assert.Equal(6, Count(s[0], "countLabel text=\"Merge 3\""));
            Assert.Equal(0, Count(s[1], "thing cat_1001"));
            // The hatched cat lands between 6 and 8 in x and between 8 and 10 in y.
            Assert.Matches(@"animal animal_cat_1 [67]\.\d+,[89]\.\d+", s[1]);
            Has(s[1], Label + "animalAnchor/Animal(Clone)");
            Assert.DoesNotContain(Label + "Combine", s[1]);
        }

        [Fact]
        public void MergeListFallsBackToAllWhenItsTabsTypeIsGone()
        {
            const string Tree = "click GamePanel/Root/downGroup/ClickTree", Delete = "click GamePanel/Root/infoPanel/Delete";
            // the cat tab picked, then the three cat balls deleted: only dogs are left to list
            string[] s = Shows(Tree, "click AnimalCombinePanel/Root/types/typeGrid/AnimalTypeLabel2[0]", "click AnimalCombinePanel/Root/Close",
                "tap 13.5 8.5", Delete, "tap 14.5 8.5", Delete, "tap 15.5 8.5", Delete, Tree, "show");
            Has(s[0], "types/All toggle=on", "AnimalTypeLabel2(Clone)[0] toggle=off", "AnimalTypeLabel2(Clone)[0]/iconLabel sprite=type_dog");
        }

        [Fact]
        public void HarvestTakesTheReadyProduceOneAClick()
        {
            string[] s = Shows("tap 7.5 8.5", "tap 7.5 8.5", "tap 7.5 8.5", "wait 0.3", "show", "wait 5", "tap 7.5 8.5", "wait 0.3", "show");
            // Three taps take one berry each. A fourth berry is only ready after the 5 s wait.
            Assert.Equal(3, Count(s[0], "berry_1001"));
            Has(s[0], "berry_1001 7.5,7.5\n");
            Assert.Equal(4, Count(s[1], "berry_1001"));
        }

        [Fact]
        public void UseGivesResourcesAndThingsUpToTheCaps()
        {
            string[] berry = ["click GamePanel/Root/GM", "tap 11.5 6.5", "tap 11.5 6.5", "tap 11.5 6.5"];
            // Each spot gets two taps, to select and then use, then a 0.3 s wait: 5 spots give 15
            // commands.
            string[] s = Shows([.. new[] { "7.5 4.5", "11.5 9.5", "16.5 4.5", "16.5 6.5", "12.5 9.5" }.SelectMany(p => new[] { "tap " + p, "tap " + p, "wait 0.3" }),
                "show", .. Gm("berry_1001", 0), .. Enumerable.Repeat(berry, 21).SelectMany(x => x), "show"]);
            // One use adds +5, taking food from 100 to 105.
            Has(s[0], "foodLabel text=\"105\"", "[0]/timeLabel text=\"+5\"", "log_1001 10.5,9.5\n", "gem_1001 16.5,5.5\n");
            Assert.DoesNotContain("diamondLabel text=\"100\"", s[0]);
            Assert.DoesNotContain("box_1001 16.5,4.5", s[0]);
            Assert.Matches(@"(cat|dog)_1001 16.5,6.5\n", s[0]);
            Has(s[1], "foodLabel text=\"200\"", "text=\"The food store is full\"");
        }

        [Fact]
        public void SunLightsShadowedThings()
        {
            const string Hud = "hud gem_1001 12.5,9.5 NeedSunHUDLabel3D ";
            string[] s = Shows(Play.Game([.. Play.Tutorial[..6], "show", .. Play.Tutorial[6..], "tap 12.5 9.5", "show",
                "click GamePanel/Root/downGroup/handButton", "click HandBookPanel/Root/typeGrid/AnimalTypeLabel2[1]", "show"]));
            Has(s[0], "bush_1001 11.5,9.5\n", "gem_1001 12.5,9.5 shadowed", Hud + "bar=0 \"0/1\"");
            Has(s[1], Hud + "bar=1 \"1/1\"", Info("Gem"));
            Assert.DoesNotContain("sun_1001", s[1]);
            // the handbook learned the lit gem and bush: new entries of the nature tab
            Has(s[2], "HandBookLabel(Clone)[0]/nameLabel text=\"Gems\"", "HandBookLabel(Clone)[0]/newLabel", "[1]/nameLabel text=\"Bushes\"", "handButton/handPoint");
        }

        [Fact]
        public void ASunWhoseTargetIsUsedUpOnTheWayLeavesNothingFlying()
        {
            // a sun far from the shadowed rock flies; one beside it lights the rock, which is used up before the first arrives
            const string Probe = "click /SunValue_1 Where";
            string o = Play.Game([.. Village, .. Gm("sun_1001", 1), .. Gm("sun_1003", 1), "tap 11.5 6.5", "tap 12.5 6.5", "drag 12.5 6.5 2.5 8.5", "wait 1",
                "tap 11.5 6.5", "tap 11.5 6.5", "tap 2.5 8.5", "tap 2.5 8.5", "wait 1.5", Probe, "tap 1.5 8.5", "tap 1.5 8.5", "wait 5", "show", Probe]).Out;
            Has(o, "error: no public method Where() on /SunValue_1", "stoneLabel text=\"105\"", "error: no object at /SunValue_1");
            // The raw output is wrapped in a Session only to reuse Shows.
            Assert.DoesNotContain("rock_1001", Shows(new Session(o, ""))[^1]);
        }

        [Fact]
        public void WeatherDropsFlyingThingsThatAClickPlaces()
        {
            // zoomed in, things drop near the top left of the view: taps sweep there, allowing for the drift
            string[] sweep = Enumerable.Range(0, 32).Select(k => string.Format(CultureInfo.InvariantCulture, "tap {0:0.00} {1:0.00}",
                9.1 + 0.9 * (k % 4 - 1.5) + k / 30.0, 6.4 + 0.9 * (k / 4 % 4 - 1.5) - k / 30.0)).ToArray();
            // The sweep is a 4x4 grid, 0.9 apart, around (9.1, 6.4), walked twice. Each tap drifts
            // 1/30 right and down, so k = 0 taps 7.75,5.05 and k = 31 taps 11.48,6.72.
            string[] s = Shows(["wheel 1", "wait 31", "wheel -1", "show", .. sweep, "show"]);
            Has(s[0], "flying");
            Assert.DoesNotContain("flying", s[1]);
            Has(s[1], "seed_1001");
            // With flyToggle off, 31 s of weather drops nothing.
            Assert.DoesNotContain("seed_1001", Shows("set GamePanel/Root/flyToggle off", "wait 31", "show")[0]);
        }

        [Fact]
        public void BubblesHoldThingsTillAClickAndStopMergesWhenFull()
        {
            // 100 cat bubbles reach the cap, so the merge drag is refused. Releasing one bubble
            // with a tap lets the same drag merge.
            string[] s = Shows(["key A 1", "drag 13.5 8.5 1.5 4.5", "drag 14.5 8.5 2.5 4.5", "drag 15.5 8.5 1.5 6.5", .. Gm("cat_1001", 100),
                "drag 1.5 6.5 1.5 4.5", "wait 0.5", "show", "tap 11.5 6.5", "drag 1.5 6.5 1.5 4.5", "wait 0.5", "show"]);
            Assert.Equal(100, Count(s[0], "bubble cat_1001"));
            Has(s[0], "text=\"Too many bubbles\"", "thing cat_1001 1.5,6.5\n");
            Has(s[1], "thing cat_1001 11.5,6.5\n", "animal animal_cat_1");
        }

        [Fact]
        public void LoadKeepsLockedThingsInPlaceAndUnlockedLandOpen()
        {
            // Save, go back to the title, then load slot 0 in the same run.
            string[] s = Shows(Menu, "click SettingGamePanel/Root/Save", Menu, "click SettingGamePanel/Root/BackMenu", "click GameStateTitlePanel/Root/NewGame",
                "click LoadGamePanel/Root/grid/LoadLabel[0]/Info/Load", "wait 1", "show", "tap 19.5 5.5", "show", "tap 4.5 9.5", "show");
            Has(s[0], "hovel_1001 19.5,5.5\n", "statue_1001 20.5,7.5\n", "dog_1001 10.5,1.5\n");
            // Tapping the hovel on locked land selects nothing.
            Assert.DoesNotContain("infoPanel/nameLabel", s[1]);
            Has(s[2], Info("Dog Ball"));
        }
    }
}
