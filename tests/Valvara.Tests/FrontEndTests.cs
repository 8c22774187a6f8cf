using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 1-14: the front end and settings, played through the host.</summary>
    public class FrontEndTests
    {
        [Fact]
        public void LogoGivesWayToTheTitleOnAClick()
        {
            Session s = Play.Run(Play.NewData(), "show", "tap 0 0", "show", "quit");
            string[] shows = s.Out.Split("ok\n");
            Assert.Contains("LogoPanel", shows[0]);
            Assert.DoesNotContain("GameStateTitlePanel", shows[0]);
            Assert.Contains("GameStateTitlePanel(Clone)/Root/loadGameButton", shows[2]);
        }

        [Fact]
        public void NewGameStartsTheVillageAndSavesItsSlot()
        {
            string data = Play.NewData();
            Session s = Play.Run(data, [.. Play.NewGame, "show"]);
            Assert.Contains("map building tree_1", s.Out);
            Assert.Contains("map thing flower_1001", s.Out);
            Assert.Contains("Welcome to the village!", s.Out);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "Save", "Saves", "save_0.sav")));
        }
    }
}
