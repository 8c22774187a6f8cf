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
    }
}
