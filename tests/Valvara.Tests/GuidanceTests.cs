using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 47-52: the tutorial, the HUD's resource popups and animal count, key K, achievements, the GM console.</summary>
    public class GuidanceTests
    {
        const string Menu = "click GamePanel/Root/SettingPanel", Save = "click SettingGamePanel/Root/Save", Gm = "click GamePanel/Root/GM";
        const string Next = "click DirectionPanel/Root/grid/button", Food = "click GamePanel/Root/Food";
        static readonly string[] Continue = { "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/continueGameButton", "wait 1" };
        /// <summary>Move, wheel, merge, the shadowed gem, the sun used twice, then the sign.</summary>
        static readonly string[] ToSign = Play.Tutorial[..9];

        static string Input(string text) => "set GamePanel/Root/inputField " + text;
        /// <summary>
        /// Only show answers carry "map " lines, so the other commands' answers drop out.
        /// </summary>
        static string[] Shows(Session s) => s.Out.Split("ok\n").Where(x => x.Contains("map ")).ToArray();
        /// <summary>
        /// Gives "" when no tutorial text shows, which is how the tutorial's end is detected.
        /// </summary>
        static string Step(string show) => Regex.Match(show, "DirectionPanel\\(Clone\\)/Root/grid/text text=\"(.*)\"").Groups[1].Value;
        static string Value(string show, string panel) => Regex.Match(show, "Resource" + panel + "DialogBoxPanel\\(Clone\\)/Root/valueLabel text=\"(.*)\"").Groups[1].Value;
        static string SaveFile(string data) => File.ReadAllText(Path.Combine(data, "Save", "Saves", "save_0.sav"));

        [Fact]
        public void TutorialWalksItsStepsToTheEnd()
        {
            // The tap at 4.5,6.5 is the sign. The Food click and the last Next walk the remaining
            // steps.
            string[] shows = Shows(Play.Game([.. ToSign, "show", "tap 4.5 6.5", "wait 1", "show", Food, "show", Next, "show"]));
            Assert.Equal(new[] { "Click the sign to unlock new land.", "Click the food to see how much you have and how much you can hold.", "That is all. Have fun!", "" }, shows.Select(Step));
            Assert.Contains("map thing flower_1002 9.5,6.5", shows[0]);
            Assert.DoesNotContain("sun_1001", shows[0]);
            Assert.Contains("map thing bush_1001 11.5,9.5\n", shows[0]);
            Assert.Equal("100/200", Value(shows[2], "Food"));
        }

        [Fact]
        public void TutorialLimitsInputAndResumesAtTheSavedStep()
        {
            string data = Play.NewData();
            // The language is picked by index here. Saving keeps both the language and the
            // tutorial step reached.
            Session s = Play.Run(data, [.. Play.NewGame, Next, "wheel -1", "key S 0.3", Menu, "set SettingGamePanel/Root/languageDropdown 1", "show", Save]);
            Assert.Equal("用鼠标滚轮缩放。", Step(Shows(s)[0]));
            // Continue resumes at the wheel step. W does not move it on, while wheel and drag do.
            // The Food click and Escape are blocked during the tutorial, so neither the popup nor
            // the menu opens.
            string[] shows = Shows(Play.Run(data, [.. Continue, "show", "key W 0.3", "show", "wheel -1", "drag 8.5 6.5 9.5 6.5", "wait 1", Food, "key Escape", "show"]));
            Assert.Equal(new[] { "用鼠标滚轮缩放。", "用鼠标滚轮缩放。", "点击阴影中的物品，查看需要的阳光。" }, shows.Select(Step));
            Assert.DoesNotContain("ResourceFoodDialogBoxPanel(Clone)/Root", shows[2]);
            Assert.DoesNotContain("SettingGamePanel(Clone)/Root", shows[2]);
        }

        [Fact]
        public void ResourcePopupsShowValueAndCap()
        {
            // The granary is placed from its bubble with a tap, and the food cap goes from 200 to
            // 250.
            string[] shows = Shows(Play.Game(Food, "show", "key Escape", Input("AddActor granary_1001"), Gm, "tap 11.5 6.5", "wait 1", Food, "show",
                "click ResourceFoodDialogBoxPanel/Root/Close", "click GamePanel/Root/Stone", "show", "key Escape", "click GamePanel/Root/Gas", "show"));
            Assert.Equal(new[] { "100/200", "100/250" }, shows.Take(2).Select(x => Value(x, "Food")));
            Assert.Equal("100/200", Value(shows[2], "Stone"));
            // Gas shows a bare value with no cap.
            Assert.Equal("100", Value(shows[3], "Gas"));
        }

        [Fact]
        public void AnimalCountCyclesItsLabels()
        {
            const string Click = "click GamePanel/Root/ClickAnimalCount";
            string[] shows = Shows(Play.Game(Click, "show", Click, "show", Click, "show"));
            // Three clicks run count1, count2, then back to count0.
            Assert.Equal(new[] { "count1", "count2", "count0" }, shows.Select(x => Regex.Match(x, "ClickAnimalCount/(count\\d)").Groups[1].Value));
        }

        [Fact]
        public void KeyKHidesAndShowsTheGamePanel()
        {
            string[] shows = Shows(Play.Game("key K", "show", "key K", "show"));
            Assert.DoesNotContain("GamePanel(Clone)/Root", shows[0]);
            Assert.Contains("GamePanel(Clone)/Root/Food/foodLabel text=\"100\"", shows[1]);
        }

        [Fact]
        public void AchievementsReachSteamAndStayInTheSave()
        {
            string data = Play.NewData();
            // Tutorial[..13] leaves the food popup open. Unlocking area 0 stores ACH_AREA, and the
            // tutorial's two sun uses leave ACH_LIGHT at count 2.
            Session s = Play.Run(data, [.. Play.NewGame, .. Play.Tutorial[..13], Menu, Save]);
            Assert.Contains("Steam achievement stored: ACH_AREA", s.Log);
            Assert.Contains("configId=\"ACH_LIGHT\" id=\"0\" complete=\"False\" count=\"2\"", SaveFile(data));
            // Using the added sun takes ACH_LIGHT from count 2 to 12 and completes it. ACH_AREA,
            // already complete, is not stored again.
            s = Play.Run(data, [.. Continue, Input("AddActor sun_1003"), Gm, "tap 11.5 6.5", "wait 1", "tap 11.5 6.5", "tap 11.5 6.5", "wait 1", Menu, Save]);
            Assert.Contains("Steam achievement stored: ACH_LIGHT", s.Log);
            Assert.DoesNotContain("ACH_AREA", s.Log);
            Assert.Contains("configId=\"ACH_LIGHT\" id=\"0\" complete=\"True\" count=\"12\"", SaveFile(data));
            Assert.Contains("configId=\"ACH_AREA\" id=\"0\" complete=\"True\"", SaveFile(data));
        }

        [Fact]
        public void GmConsoleGivesThingsAndTradeExperience()
        {
            string data = Play.NewData();
            // Lowercase "addactor" is not taken as a command, so flower_1003 must never appear.
            // AddFriend 5 lands as 5 trade exp.
            Session s = Play.Run(data, [.. Play.NewGame, Input("AddActor flower_1002"), Gm, Input("AddFriend 5"), Gm, Input("addactor flower_1003"), Gm, "show", Menu, Save]);
            Assert.Contains("map bubble flower_1002 11.5,6.5", s.Out);
            // The input field echoes the typed text, so that text is taken out before the check.
            Assert.DoesNotContain("flower_1003", s.Out.Replace("input=\"addactor flower_1003\"", ""));
            Assert.Contains("<TardePortManager lv=\"1\" exp=\"5\"", SaveFile(data));
            Assert.DoesNotContain("error", s.Out);
        }
    }
}
