using System.IO;
using System.Linq;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 1-14: the front end and settings, played through the host.</summary>
    public class FrontEndTests
    {
        /// <summary>
        /// Slot labels are picked by index, as Slot + "[n]", with n the save slot.
        /// </summary>
        const string Slot = "LoadGamePanel/Root/grid/LoadLabel";
        const string Menu = "click GamePanel/Root/SettingPanel";
        static readonly string[] Title = { "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/NewGame" };
        /// <summary>
        /// Slot n lives in Save/Saves/save_n.sav under the data folder, so tests can check on disk
        /// that it exists and what it holds.
        /// </summary>
        static string SavePath(string data, int slot) => Path.Combine(data, "Save", "Saves", "save_" + slot + ".sav");
        static string Settings(string data) => File.ReadAllText(Path.Combine(data, "Save", "Settings", "setting.sav"));

        [Fact]
        public void LogoGivesWayToTheTitleOnAClick()
        {
            Session s = Play.Run(Play.NewData(), "show", "tap 0 0", "show");
            // Every command's answer ends in "ok\n". Pieces line up with commands: [0] is the
            // first show, [1] the tap's empty answer, [2] the second show.
            string[] shows = s.Out.Split("ok\n");
            Assert.Contains("LogoPanel", shows[0]);
            Assert.DoesNotContain("GameStateTitlePanel", shows[0]);
            Assert.Contains("GameStateTitlePanel(Clone)/Root/image sprite=title_en", shows[2]);
        }

        [Fact]
        public void NewGameStartsTheVillageAndSavesItsSlot()
        {
            string data = Play.NewData();
            Session s = Play.Run(data, [.. Play.NewGame, "show"]);
            Assert.Contains("map building tree_1", s.Out);
            Assert.Contains("map thing flower_1001", s.Out);
            Assert.Contains("Welcome to the village!", s.Out);
            Assert.True(File.Exists(SavePath(data, 0)));
        }

        [Fact]
        public void LoadingASlotBringsBackTheSavedGame()
        {
            string data = Play.NewData();
            // flyToggle is turned off before saving, so the load can be told apart from a fresh
            // game by that toggle coming back off.
            Session s = Play.Run(data, [.. Play.NewGame, "set GamePanel/Root/flyToggle off", Menu, "click SettingGamePanel/Root/Save",
                Menu, "click SettingGamePanel/Root/BackMenu", "click GameStateTitlePanel/Root/NewGame", "show", $"click {Slot}[0]/Info/Load", "wait 1", "show"]);
            // Only show answers list panel paths with "Root", so this drops the empty answers of
            // the other commands.
            string[] shows = s.Out.Split("ok\n").Where(x => x.Contains("Root")).ToArray();
            Assert.Contains("LoadLabel(Clone)[0]/Info/iconLabel sprite=head_1", shows[0]);
            Assert.Contains("LoadLabel(Clone)[0]/Info/pointLabel text=\"0\"", shows[0]);
            Assert.Contains("GamePanel(Clone)/Root/flyToggle toggle=off", shows[1]);
            Assert.Contains("map building tree_1", shows[1]);
            Assert.Contains("map thing flower_1001", shows[1]);
        }

        [Fact]
        public void ContinueLoadsTheNewestSaveAndSavesBackToItsSlot()
        {
            string data = Play.NewData();
            // Slot 2 is made first and slot 0 second, so slot 0 is the newest save and Continue
            // must pick it.
            Play.Run(data, [.. Title, $"click {Slot}[2]/empty/New", "wait 1", Menu, "click SettingGamePanel/Root/BackMenu",
                "click GameStateTitlePanel/Root/NewGame", $"click {Slot}[0]/empty/New", "wait 1", Menu, "click SettingGamePanel/Root/BackMenu"]);
            // Slot 2's file is kept so the test can prove that saving after Continue leaves it
            // untouched.
            string before = File.ReadAllText(SavePath(data, 2));
            // The first run's 1 s and these 68 s add up past a minute. That time must show up in
            // slot 0, which proves Continue loaded slot 0 and saved back there.
            Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/continueGameButton", "wait 68", Menu, "click SettingGamePanel/Root/Save");
            Assert.Contains("gameTime=\"00H 01M\"", File.ReadAllText(SavePath(data, 0)));
            Assert.Equal(before, File.ReadAllText(SavePath(data, 2)));
        }

        [Fact]
        public void DeletingASlotAsksFirst()
        {
            string data = Play.NewData();
            Play.Run(data, [.. Play.NewGame, Menu, "click SettingGamePanel/Root/BackMenu"]);
            // Button1 turns the delete down, so the file must still be there.
            Session s = Play.Run(data, [.. Title, $"click {Slot}[0]/Info/Delete", "show", "click DialogBoxPanel/Root/Button1"]);
            Assert.Contains("info text=\"Delete this save?\"", s.Out);
            Assert.True(File.Exists(SavePath(data, 0)));
            // Button0 confirms, and the slot falls back to its empty New button.
            s = Play.Run(data, [.. Title, $"click {Slot}[0]/Info/Delete", "click DialogBoxPanel/Root/Button0", "show"]);
            Assert.False(File.Exists(SavePath(data, 0)));
            Assert.Contains("LoadLabel(Clone)[0]/empty/New button", s.Out);
        }

        [Fact]
        public void LanguageSwitchesTextsAndIsKept()
        {
            string data = Play.NewData();
            Session s = Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/Settings", "set SettingPanel/Root/languageDropdown 简体中文", "show");
            Assert.Contains("image sprite=title_cn", s.Out);
            Assert.Contains("qualityLevelDropdown dropdown=3:\"高\"", s.Out);
            // A new run shows the cn title with no language chosen, so the choice was written to
            // the settings file.
            s = Play.Run(data, "click LogoPanel/Root/Logo", "show");
            Assert.Contains("image sprite=title_cn", s.Out);
        }

        [Fact]
        public void StringsFolderOnDiskIsReadAndItsMissingKeysFallBackToEnglish()
        {
            string data = Play.NewData();
            Directory.CreateDirectory(Path.Combine(data, "Save", "Strings"));
            // The file holds tab-separated key and text pairs. Only "High" is given, so every
            // other key must fall back to its English text.
            File.WriteAllText(Path.Combine(data, "Save", "Strings", "cn_main.xml"), "High\t高高\n");
            Session s = Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/Settings", "set SettingPanel/Root/languageDropdown 简体中文", "show");
            Assert.Contains("qualityLevelDropdown dropdown=3:\"高高\"", s.Out);
            Assert.Contains("saveTimeDropdown dropdown=0:\"1 days\"", s.Out);
        }

        [Fact]
        public void VideoSettingsAreKept()
        {
            string data = Play.NewData();
            Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/Settings", "set SettingPanel/Root/resolutionDropdown 1600x900",
                "set SettingPanel/Root/fullScreenToggle on", "set SettingPanel/Root/qualityLevelDropdown Ultra", "click SettingPanel/Root/Close");
            // NewGame[1..] skips the logo click, because closing the settings leaves the title
            // showing. The camera line proves the game really started with the kept settings.
            Session s = Play.Run(data, ["click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/Settings", "show", "click SettingPanel/Root/Close",
                .. Play.NewGame[1..], "show"]);
            Assert.Contains("map camera ", s.Out);
            Assert.Contains("resolutionDropdown dropdown=2:\"1600x900\"", s.Out);
            Assert.Contains("fullScreenToggle toggle=on", s.Out);
            Assert.Contains("qualityLevelDropdown dropdown=5:\"Ultra\"", s.Out);
        }

        [Fact]
        public void AudioSettingsAreKept()
        {
            string data = Play.NewData();
            Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/Settings", "set SettingPanel/Root/musicSlider 0.8", "set SettingPanel/Root/soundToggle off", "click SettingPanel/Root/Close");
            Session s = Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/Settings", "show");
            Assert.Contains("musicSlider slider=0.8", s.Out);
            Assert.Contains("soundToggle toggle=off", s.Out);
        }

        [Fact]
        public void OptionsAreKeptInSettingsAndTheSave()
        {
            string data = Play.NewData();
            // Dropdown index 2 shows up in setting.sav as saveTime="3". flyToggle goes into the
            // save file, not the settings file.
            Play.Run(data, [.. Play.NewGame, Menu, "set SettingGamePanel/Root/saveTimeDropdown 2", "set SettingGamePanel/Root/fiveToggle on",
                "set SettingGamePanel/Root/scrollViewToggle off", "click SettingGamePanel/Root/Close", "set GamePanel/Root/flyToggle off", Menu, "click SettingGamePanel/Root/Save"]);
            Assert.Contains("saveTime=\"3\"", Settings(data));
            Assert.Contains("flyToggle=\"False\"", File.ReadAllText(SavePath(data, 0)));
        }

        [Fact]
        public void SaveAndAutosaveWriteTheSlot()
        {
            string data = Play.NewData();
            Session s = Play.Run(data, [.. Play.NewGame, Menu, "click SettingGamePanel/Root/Save"]);
            // Two saves: one when the new game starts its slot, one from the Save button.
            Assert.Equal(2, Saves(s));
            // With autosave on, 125 s of play gives exactly one write of save_0.sav. With it off,
            // the same wait gives none.
            s = Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/continueGameButton", "wait 125");
            Assert.Equal(1, Saves(s));
            s = Play.Run(data, "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/continueGameButton", Menu,
                "set SettingGamePanel/Root/autoSaveToggle off", "click SettingGamePanel/Root/Close", "wait 125");
            Assert.Equal(0, Saves(s));
        }

        /// <summary>
        /// Counts the writes of slot 0 by their log lines on stderr, not by file times.
        /// </summary>
        static int Saves(Session s) => s.Log.Split('\n').Count(l => l.Contains("Serializing") && l.Contains("save_0.sav"));

        [Fact]
        public void BackToTitleQuitAndEscape()
        {
            Session s = Play.Game("wait 1", "key Escape", "show", "key Escape", "show", Menu, "click SettingGamePanel/Root/BackMenu", "show",
                "click GameStateTitlePanel/Root/Quit", "show");
            string[] shows = s.Out.Split("ok\n");
            // The first Escape opens the game menu, so the first piece that mentions GamePanel
            // must also hold the menu's Save button.
            Assert.Contains("SettingGamePanel(Clone)/Root/Save", s.Out.Split("ok\n").First(x => x.Contains("GamePanel")));
            Assert.Contains("GameStateTitlePanel(Clone)/Root/image", shows.Last(x => x.Contains("Root")));
            Assert.EndsWith("\nok\nok\n", s.Out); // the title's show, then Quit: the show after it is never answered
        }
    }
}
