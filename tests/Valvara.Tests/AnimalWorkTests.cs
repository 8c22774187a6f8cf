using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 22-23: animals produce, carry, tire and sleep in a hovel; auto-collect. Played through the host.</summary>
    public class AnimalWorkTests
    {
        /// <summary>A new game played through the tutorial (it opens area 0), flying drops off.</summary>
        static readonly string[] Village = [.. Play.NewGame, "set GamePanel/Root/flyToggle off", .. Play.Tutorial];
        /// <summary>Berry flowers (producers) from the GM console: bubbles next to the map's centre, released where they float.</summary>
        static string[] Flowers(params string[] cells) =>
            ["set GamePanel/Root/inputField AddActor flower_1004", .. cells.Select(_ => "click GamePanel/Root/GM"), .. cells.Select(c => "tap " + c)];
        /// <summary>Three cats make a kitten at 14.5,8.5 (point 1); the point opens area 1 with the village's hovel.</summary>
        const string Kitten = "drag 13.5 8.5 14.5 8.5", Area1 = "tap 19.5 6.5";
        /// <summary>
        /// Tick toggles the first producer row in the auto-collect panel. Tired is the message a
        /// producer click gives when no animal is awake.
        /// </summary>
        const string Auto = "click GamePanel/Root/autoCollection", Sure = "click AutoCollectionPanel/Root/Sure",
            Tick = "click AutoCollectionPanel/Root/grid/AutoCollectionPartLabel/grid/0", Tired = "textLabel text=\"Every animal is tired\"";
        /// <summary>Select, then use (Actor.DoubleClick).</summary>
        static string[] Use(string cell) => ["tap " + cell, "tap " + cell];
        /// <summary>
        /// This gives one show per game second, so a show's index follows elapsed time.
        /// </summary>
        static string[] Watch(int seconds) => Enumerable.Repeat(new[] { "wait 1", "show" }, seconds).SelectMany(x => x).ToArray();
        /// <summary>
        /// Every call starts from fresh data. Only chunks with map lines, the replies to "show",
        /// are kept.
        /// </summary>
        static string[] Shows(params string[] commands) => Play.Run(Play.NewData(), commands).Out.Split("ok\n").Where(x => x.Contains("map ")).ToArray();
        /// <summary>
        /// Unlike the adventure tests, the text is escaped, so it matches literally.
        /// </summary>
        static int Count(string show, string what) => Regex.Matches(show, Regex.Escape(what)).Count;

        [Fact]
        public void ClickedProducersAreWorkedAndCarriedAndATiredAnimalSleepsInTheHovel()
        {
            string[] cells = ["12.5 7.5", "12.5 6.5", "12.5 5.5", "11.5 7.5", "11.5 6.5", "11.5 5.5"]; // nearest the kitten first
            string[] shows = Shows([.. Village, .. Flowers(cells), .. Use("11.5 5.5"), "show", Kitten, .. cells.SelectMany(Use), Area1, .. Watch(70)]);
            Assert.Contains(Tired, shows[0]); // no animal yet
            Assert.Equal(6, Count(shows[0], "map thing flower_1004"));
            string all = string.Concat(shows);
            Assert.Matches(@"map hud animal_cat_1 [\d.,]+ animal_work AnimalHUDLabel3D bar=", all);
            Assert.Matches(@"map thing berry_1001 [\d.,]+ carried", all);
            Assert.Contains("power=0 job=JobSleep", all);
            Assert.Matches(@"map hud animal_cat_1 [\d.,]+ animal_zzz", all);
            // The test requires the sleeping HUD to appear after the first show. -1 (never) also
            // fails.
            int slept = Array.FindIndex(shows, x => x.Contains("map hud hovel_1001 19.5,5.5 HovelHUDLabel3D"));
            Assert.True(slept > 0);
            Assert.Contains("\"1\"", shows[slept]); // one sleeper
            Assert.DoesNotContain("map animal", shows[slept]);
            Assert.Contains(shows.Skip(slept), x => x.Contains("power=5 job=JobProduction")); // rested: off to the sixth flower
            Assert.Equal(7, Count(shows[^1], "map thing berry_1001")); // six made, one from the start
        }

        [Fact]
        public void WorkGoesOnATenthOfAGameMinuteAtATime()
        {
            string[] shows = Shows([.. Village, .. Flowers("11.5 6.5"), Kitten, .. Use("11.5 6.5"), "wait 3", .. Enumerable.Repeat(new[] { "wait 0.2", "show" }, 10).SelectMany(x => x)]);
            double[] bars = shows.Select(x => Regex.Match(x, @"animal_work AnimalHUDLabel3D bar=([\d.]+)")).Where(m => m.Success).Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
            Assert.True(bars.Length > 3);
            for (int i = 1; i < bars.Length; i++) Assert.Equal(0.2, bars[i] - bars[i - 1], 3); // a tenth of the bar each 0.1 s
        }

        [Fact]
        public void AutoCollectWorksTheChosenProducersWithoutClicksUntilStopped()
        {
            string[] shows = Shows([.. Village, .. Flowers("11.5 6.5", "12.5 6.5"), Kitten, Area1, Auto, "show", Tick, Sure, "show",
                .. Watch(36), .. Use("11.5 6.5"), "show", .. Watch(22), Auto, "wait 5", "show", "wait 20", "show"]);
            Assert.Contains("AutoCollectionPartLabel(Clone)/nameLabel text=\"Berry flowers\"", shows[0]);
            Assert.Contains("AutoCollectionPartLabel(Clone)/grid/0/countLabel text=\"2\"", shows[0]);
            Assert.Contains("autoCollection sprite=auto_on", shows[1]);
            Assert.Contains("autoCollection/iconLabel sprite=flower_1004", shows[1]);
            // shows[0] and shows[1] come from the two panel steps, and 2-37 are the 36 watched
            // seconds, so 38 is the show right after the hand click.
            string asleep = shows[38]; // the kitten did five and sleeps: a click by hand finds no animal awake
            Assert.Contains(Tired, asleep);
            Assert.Contains("map hud hovel_1001 19.5,5.5 HovelHUDLabel3D", asleep);
            // That is one berry from the start plus the kitten's five.
            Assert.Equal(6, Count(asleep, "map thing berry_1001"));
            Assert.True(Count(shows[^2], "map thing berry_1001") > 7); // rested and back at it
            Assert.Contains("autoCollection sprite=auto_off", shows[^2]);
            // Once stopped, the berry count must not change over the last 20 seconds.
            Assert.Equal(Count(shows[^2], "map thing berry_1001"), Count(shows[^1], "map thing berry_1001"));
        }

        [Fact]
        public void AutoCollectStaysOffWithNothingTickedAndLetsGoWhenItsProducersAreGone()
        {
            string[] shows = Shows([.. Village, .. Flowers("11.5 5.5", "11.5 6.5", "12.5 6.5"), Auto, Sure, "show", Auto, Tick, Sure, "show",
                "drag 11.5 5.5 11.5 6.5", "wait 1", "show"]);
            Assert.Contains("autoCollection/addLabel", shows[0]);
            Assert.Contains("autoCollection sprite=auto_off", shows[0]);
            Assert.Contains("autoCollection sprite=auto_on", shows[1]);
            // The drag merges the three berry flowers. The ticked producer no longer exists, so
            // auto-collect turns itself off.
            Assert.Contains("map thing flower_1005", shows[2]); // the three merged
            Assert.DoesNotContain("map thing flower_1004", shows[2]);
            Assert.Contains("autoCollection/addLabel", shows[2]);
            Assert.Contains("autoCollection sprite=auto_off", shows[2]);
        }

        [Fact]
        public void HovelOnLockedLandGivesNoRestAndAProducerEndsAfterItsTenth()
        {
            string[] shows = Shows([.. Village, .. Flowers("11.5 6.5"), Kitten, Auto, Tick, Sure, "wait 40", "show", Area1, "wait 70", "show"]);
            Assert.Matches(@"map animal animal_cat_1 [\d.,]+ power=0 job=(JobIdle|none)", shows[0]); // tired, but the hovel in area 1 is locked
            // That is one berry from the start plus five before the kitten tires.
            Assert.Equal(6, Count(shows[0], "map thing berry_1001"));
            Assert.Contains("map thing flower_1004", shows[0]);
            // After the rest, 1 + 5 + 5 = 11. The tenth harvest ends the flower, so it is gone.
            Assert.Equal(11, Count(shows[1], "map thing berry_1001"));
            Assert.DoesNotContain("map thing flower_1004", shows[1]);
            Assert.Contains("autoCollection/addLabel", shows[1]);
        }
    }
}
