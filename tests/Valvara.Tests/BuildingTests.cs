using System.Linq;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 27-31: buildings, construction, land, upgrades and the village tree, played through the host.</summary>
    public class BuildingTests
    {
        /// <summary>A new game played through the tutorial (its Unlock step opens area 0), flying drops off.</summary>
        static readonly string[] Village = [.. Play.NewGame, "set GamePanel/Root/flyToggle off", .. Play.Tutorial];
        /// <summary>Three cats merged: a kitten, 1 point, and the building plots come out.</summary>
        static readonly string[] Cats = ["drag 13.5 8.5 14.5 8.5", "wait 3", "click NewItemPanel/Root/Close"];
        /// <summary>The plot at x: its label starts the site; the finished site's click shows the new look, 3 s later the level-up, then its hint.</summary>
        static string[] Build(string x) => [$"tap {x} 11.5", "wait 7", $"tap {x} 11.5", "wait 10", "click HintPanel/Root/Close", "wait 1"];
        /// <summary>
        /// Info and Up end in a slash, so each use appends the name of the control to click.
        /// </summary>
        const string Menu = "click GamePanel/Root/SettingPanel", Info = "click GamePanel/Root/infoPanel/", Up = "click BuilidngLevelUpPanel/Root/";

        /// <summary>
        /// Only show output contains "Root", so shows[n] is the output of the n-th "show" command
        /// in the run.
        /// </summary>
        static string[] Shows(params string[][] parts) =>
            Play.Run(Play.NewData(), parts.SelectMany(x => x).ToArray()).Out.Split("ok\n").Where(x => x.Contains("Root")).ToArray();
        /// <summary>
        /// Each part only has to appear somewhere in the show; their order is not checked.
        /// </summary>
        static void Has(string show, params string[] parts) { foreach (string p in parts) Assert.Contains(p, show); }

        [Fact]
        public void BuildingOpensItsInfoAndItsPanel()
        {
            // The second tap lands while the site is still building, so the first show gets the
            // busy text instead of the building's info.
            string[] shows = Shows(Village, Cats, ["tap 19.7 11.5", "tap 19.7 11.5", "show", "wait 7", "tap 19.7 11.5", "wait 10", "click HintPanel/Root/Close",
                "wait 1", "click NewItemPanel/Root/Close", "tap 19.7 11.5", "show", Info + "Panel", "show", "click GamePanel/Root/cityButton", "tap 10.9 11.5",
                Info + "Panel", "show"]);
            Has(shows[0], "textLabel text=\"Upgrading...\"");
            // A building that is still under construction offers no info panel.
            Assert.DoesNotContain("infoPanel/nameLabel", shows[0]);
            Has(shows[1], "infoPanel/nameLabel text=\"Basement\"", "infoPanel/Panel button");
            // The basement's panel moves the camera to 104,3, and the city button returns the view
            // to the village.
            Has(shows[2], "GamePanel(Clone)/Root/cityButton button", "map camera 104,3");
            // Tapping the tree at 10.9 opens the combine panel, and the basement is still level 1
            // after the trip away.
            Has(shows[3], "AnimalCombinePanel(Clone)/Root", "map building basement_1 19.7,11.5 level=1 Normal");
        }

        [Fact]
        public void PlotIsBuiltOverTimeAndLevelsUpOnItsClick()
        {
            // The first tap on the plot's label starts the site and the second shows it busy;
            // "wait 7" then lets it finish before the finishing tap.
            string[] shows = Shows(Village, Cats, ["show", "tap 4.3 11.5", "tap 4.3 11.5", "show", "wait 7", "tap 4.3 11.5", "show", "wait 4", "show", "wait 3", "show",
                "wait 3", "show"]);
            Has(shows[0], "map building itemshop_0 4.3,11.5 level=0 Normal");
            // The building-shop plot appears only once the item shop reaches level 1, as the
            // fourth show confirms.
            Assert.DoesNotContain("buildshop", shows[0]);
            Has(shows[1], "itemshop_0 4.3,11.5 level=0 Construction", "textLabel text=\"Upgrading...\"");
            Has(shows[2], "itemshop_0 4.3,11.5 level=0 Complete", "BuildingLevelUpCompletePanel(Clone)/Root/iconLabel sprite=itemshop_1_big");
            Has(shows[3], "itemshop_1 4.3,11.5 level=1 Normal", "buildshop_0 6.5,11.5 level=0 Normal");
            Assert.DoesNotContain("HintPanel", shows[4]); // the hint waits 6.5 s after the level-up
            // The level-up comes 3 s after the finishing click, so the hint lands at 3 + 6.5 = 9.5
            // s: after the show at 7 s and before the one at 10 s.
            Has(shows[5], "HintPanel(Clone)/Root/textLabel text=\"Buy items here with food.\"");
        }

        [Fact]
        public void LandOpensOnlyWithEnoughPoints()
        {
            // The first tap on the statue at 20.5,8.5 comes before its land opens. The kitten
            // merged later supplies the one point that land asks for.
            string[] shows = Shows(Village, ["tap 20.5 8.5", "tap 19.5 6.5", "show", "click PointDialogBoxPanel/Root/Close"],
                ["click GamePanel/Root/downGroup/ClickBag", "tap 106.5 3", "show", "click PointDialogBoxPanel/Root/Close", "click GamePanel/Root/cityButton"], Cats,
                ["tap 19.5 6.5", "tap 20.5 8.5", "show"]);
            Has(shows[0], "PointDialogBoxPanel(Clone)/Root/label text=\"0/1\"");
            // The statue on unopened land gives no info panel.
            Assert.DoesNotContain("infoPanel/nameLabel", shows[0]);
            Has(shows[1], "PointDialogBoxPanel(Clone)/Root/label text=\"0/2\""); // the basement's land asks for level 2; no basement stands yet
            // With one point the land at 19.5,6.5 opens, and the statue beside it can now be
            // selected.
            Has(shows[2], "infoPanel/nameLabel text=\"Statue\"");
        }

        [Fact]
        public void UpgradeChecksAndPaysItsNeedsThenLevelsUpAfterTheTimer()
        {
            // The tower is sent on a trip before the rocks are added, so it is busy when the
            // second upgrade is tried.
            string[] shows = Shows(Village, Cats, Build("13.1"), ["tap 13.1 11.5", Info + "LevelUp", "show", Up + "Close", "click GamePanel/Root/downGroup/towerButton",
                "set OverLookTowerPanel/Root/animalGrid/AnimalToggleLabel on", "click OverLookTowerPanel/Root/StartTower", "set GamePanel/Root/inputField \"AddActor rock_1001\"",
                "click GamePanel/Root/GM", "click GamePanel/Root/GM", "wait 1", "tap 11.5 6.5", "tap 12.5 6.5", "tap 13.1 11.5", Info + "LevelUp", Up + "Sure", "show",
                Up + "Close"], Build("4.3"), ["tap 4.3 11.5", Info + "LevelUp", Up + "Sure", "show", "wait 7", "tap 4.3 11.5", "wait 4", "show"]);
            Has(shows[0], "needItemNameLabel text=\"Rock 0/2\"", "BuilidngLevelUpPanel(Clone)/Root/Sure button(disabled)");
            // Both rocks are there, but the busy tower refuses the upgrade: it stays at level 1
            // and a rock remains on the ground.
            Has(shows[1], "needItemNameLabel text=\"Rock 2/2\"", "textLabel text=\"The building is busy\"", "tower_1 13.1,11.5 level=1 Normal", "thing rock_1001 12.5,6.5");
            // The item shop's upgrade is paid at Sure, not when the timer ends; the site shows
            // Construction while food and wood already read 75 and 80.
            Has(shows[2], "Food/foodLabel text=\"75\"", "Wood/woodLabel text=\"80\"", "itemshop_1 4.3,11.5 level=1 Construction");
            Assert.DoesNotContain("flower_1002", shows[2]);
            Has(shows[3], "map building itemshop_2 4.3,11.5 level=2 Normal");
        }

        [Fact]
        public void VillageTreeRisesOnceItsBuildingsStand()
        {
            const string Open = "click GamePanel/Root/downGroup/VillagePanel";
            // The tree panel is opened once before and once after the item shop and building shop
            // stand.
            string[] shows = Shows(Village, Cats, [Open, "show", "click VillagePanel/Root/Close"], Build("4.3"), Build("6.5"),
                [Open, "show", "click VillagePanel/Root/Sure", "show", "wait 4", Open, "show"]);
            Has(shows[0], "VillagePanel(Clone)/Root/Sure button(disabled)");
            Assert.DoesNotContain("unlockLabel", shows[0]);
            // The trailing newline makes sure Sure is listed without "(disabled)".
            Has(shows[1], "BuildingUnlockLabel[1]/nameLabel text=\"Building Shop\"", "BuildingUnlockLabel[1]/unlockLabel", "VillagePanel(Clone)/Root/Sure button\n");
            Has(shows[2], "BuildingLevelUpCompletePanel(Clone)/Root/iconLabel sprite=tree_2_big");
            Has(shows[3], "map building tree_2 10.9,11.5 level=2 Normal", "GamePanel(Clone)/Root/lvBack sprite=lv_2");
            // Once the tree is at level 2, the reopened panel no longer offers Sure.
            Assert.DoesNotContain("VillagePanel(Clone)/Root/Sure", shows[3]);
        }

        [Fact]
        public void PlotsComeWithPointsAndTakeTapsUnderTheirArrow()
        {
            // The zoom-out after the kitten brings every new plot into the show.
            string[] shows = Shows(Village, ["show"], Cats, ["wheel 1", "wait 1", "show", "tap 8.6 11.6", "wait 1", "show"]);
            Assert.DoesNotContain("level=0", shows[0]);
            Has(shows[1], "itemshop_0 ", "port_0 ", "tower_0 ", "ballhouse_0 ", "basement_0 ", "UnlockArrowPanel(Clone)/Root/buildingArrow");
            Assert.DoesNotContain("buildshop_0", shows[1]);
            Assert.DoesNotContain("museum_0", shows[1]);
            // The tap at 8.6,11.6 is off the plot's own spot of 8.7,11.5, yet it still starts the
            // ball house.
            Has(shows[2], "ballhouse_0 8.7,11.5 level=0 Construction");
        }

        [Fact]
        public void SitesAndLevelsSurviveSaveAndLoad()
        {
            // The building-shop site runs 2 s before the save and 6 s after loading. Together
            // these pass the 7 s the Build steps wait, so the construction time carries across the
            // save.
            string[] shows = Shows(Village, Cats, Build("4.3"), ["tap 6.5 11.5", "wait 2", Menu, "click SettingGamePanel/Root/Save", Menu,
                "click SettingGamePanel/Root/BackMenu", "click GameStateTitlePanel/Root/NewGame", "click LoadGamePanel/Root/grid/LoadLabel[0]/Info/Load", "wait 1",
                "show", "wait 5", "tap 6.5 11.5", "wait 4", "show"]);
            Has(shows[0], "itemshop_1 4.3,11.5 level=1 Normal", "buildshop_0 6.5,11.5 level=0 Construction");
            Has(shows[1], "buildshop_1 6.5,11.5 level=1 Normal");
        }
    }
}
