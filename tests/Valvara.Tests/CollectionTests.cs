using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>Jobs 43-46: the museum, the handbook, the portrait and the hints, played through the host.</summary>
    public class CollectionTests
    {
        /// <summary>
        /// These constants are clicks reused across the tests.
        /// </summary>
        const string Close = "click NewItemPanel/Root/Close", Head = "click GamePanel/Root/HeadPanel";
        const string Sub = "click MuseumPanel3/Root/grid/MuseumSubmitLabel", Yes = "click ResourceMuseumDialogBoxPanel/Root/Yes", Hint = "click GamePanel/Root/downGroup/ClickHint";
        const string Claim = "click HandBook2Panel/Root/scroll/grid/HandBook2Label[0]/newLabel", Book = "click GamePanel/Root/downGroup/handButton";
        /// <summary>
        /// Writes the running game to save slot 0.
        /// </summary>
        static readonly string[] Save = { "click GamePanel/Root/SettingPanel", "click SettingGamePanel/Root/Save" };
        /// <summary>
        /// From the logo, continues the last saved game in the same data folder.
        /// </summary>
        static readonly string[] Continue = { "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/continueGameButton", "wait 1" };
        /// <summary>
        /// Selects the museum at 17.5 and opens its panel.
        /// </summary>
        static readonly string[] Museum = { "tap 17.5 11.5", "click GamePanel/Root/infoPanel/Panel" };
        /// <summary>The tutorial played, the view back, three cats merged: a kitten (point 1: the building plots).</summary>
        static readonly string[] Kitten = [.. Play.Tutorial, "drag 13.5 8.5 14.5 8.5", "wait 2"];
        /// <summary>Build at a plot: start, tap while building (the mistake), finish; its hint follows.</summary>
        static string[] Build(string x) => ["tap " + x + " 11.5", "wait 2", "tap " + x + " 11.5", "wait 1", "show", "wait 370", "tap " + x + " 11.5", "wait 10"];
        /// <summary>
        /// The input field is set once, and each of the n clicks repeats the command, so n = 3 adds
        /// three.
        /// </summary>
        static string[] Gm(string id, int n = 1) => ["set GamePanel/Root/inputField AddActor " + id, .. Enumerable.Repeat("click GamePanel/Root/GM", n)];
        /// <summary>
        /// Shows are told apart here by "map ", so s[n] is the n-th show command.
        /// </summary>
        static string[] Shows(Session s) => s.Out.Split("ok\n").Where(x => x.Contains("map ")).ToArray();
        static void Has(string show, params string[] parts) { foreach (string p in parts) Assert.Contains(p, show); }
        static void Lacks(string show, params string[] parts) { foreach (string p in parts) Assert.DoesNotContain(p, show); }

        [Fact]
        public void MuseumTakesDonationsAndKeepsThem()
        {
            string data = Play.NewData();
            // The tower's build has its show dropped, so s[0] belongs to the museum site.
            Session r = Play.Run(data, [.. Play.NewGame, .. Kitten, Close, .. Gm("cat_1001", 3), .. Gm("flower_1003"), .. Gm("sun_1003"), "wait 1", "tap 11.5 5.5",
                "tap 11.5 6.5", "tap 11.5 7.5", "tap 12.5 5.5", "tap 12.5 6.5", "wait 1", "drag 11.5 5.5 11.5 6.5", "wait 2", .. Build("13.1").Where(x => x != "show"),
                "click HintPanel/Root/Close", .. Build("17.5"), "click HintPanel/Root/Close", "wait 1", .. Museum, "show", "click MuseumPanel/Root/floor0/DoorLabel",
                "click MuseumPanel2/Root/iconLabel", Sub + "[0]/button", "click ResourceMuseumDialogBoxPanel/Root/No", "show", Sub + "[0]/button", Yes, Sub + "[1]/button", Yes,
                Sub + "[2]/button", Yes, "click MuseumPanel3/Root/Close", "show", "click MuseumPanel2/Root/Right", "click MuseumPanel2/Root/iconLabel", Sub + "[0]/button",
                Sub + "[1]/button", Yes, "show", "click MuseumPanel3/Root/Close", "click MuseumPanel2/Root/Close", .. Museum, "show", .. Save]);
            string[] s = Shows(r);
            Has(s[0], "text=\"Upgrading...\"", "museum_0 17.5,11.5 level=0 Construction");
            Has(s[1], "floor0/DoorLabel(Clone)/iconLabel sprite=exhibit_1_lock");
            // Answering No leaves the slot's button enabled and the flower on the ground.
            Has(s[2], "SubmitLabel[0]/button button\n", "thing flower_1003");
            // Three Yes answers open the first exhibit and take the flower and the sun off the
            // ground.
            Has(s[3], "/iconLabel sprite=exhibit_1 button", "sprite=gem_1001_show", "gem_1001 14.5,1.5 shadowed");
            Lacks(s[3], "thing flower_1003", "thing sun_1003", "gem_1001 12.5,9.5");
            // On the second exhibit the first slot's button cannot be clicked; the run logs the
            // error and carries on.
            Has(r.Out, "error: MuseumPanel3/Root/grid/MuseumSubmitLabel[0]/button is not interactable");
            Has(s[4], "MuseumSubmitLabel[1]/haveLabel", "Root/Left button");
            Lacks(s[4], "Root/Right", "thing juicer_1001");
            Has(s[5], "floor0/DoorLabel(Clone)/iconLabel sprite=exhibit_1\n", "floor1/DoorLabel(Clone)/iconLabel sprite=exhibit_2_lock");
            // A new run continues from the saved game in the same data folder, and exhibit 1 is
            // still open there.
            Has(Shows(Play.Run(data, [.. Continue, .. Museum, "show"]))[0], "floor0/DoorLabel(Clone)/iconLabel sprite=exhibit_1\n");
        }

        [Fact]
        public void HandbookGrantsANewEntrysRewardOnce()
        {
            Session r = Play.Game([.. Kitten, "show", Close, Book, "click HandBookPanel/Root/grid/HandBookLabel", "click HandBookPanel/Root/typeGrid/AnimalTypeLabel2[3]",
                "show", "click HandBookPanel/Root/grid/HandBookLabel[0]", "wait 0.5", "show", Claim, Claim, "click HandBook2Panel/Root/typeGrid/AnimalTypeLabel3[1]", "show",
                "click HandBook2Panel/Root/typeGrid/AnimalTypeLabel3[0]", "show"]);
            string[] s = Shows(r);
            Has(s[0], "NewItemPanel(Clone)/Root/nameLabel text=\"Kitten", "downGroup/handButton/handPoint");
            Has(s[1], "AnimalTypeLabel2(Clone)[3]/have", "HandBookLabel(Clone)[0]/lvLabel text=\"1/2\"", "HandBookLabel(Clone)[0]/newLabel", "HandBookLabel(Clone)[1]/lockLabel");
            Lacks(s[1], "HandBook2Panel(Clone)/Root");
            Has(s[2], "newLabel/iconIcon1 sprite=diamond", "rewardLabel2 text=\"2\"", "HandBook2Label(Clone)[1]/nullLabel");
            // Claim[6..] drops the "click " prefix. The second claim finds the new mark gone, so
            // the reward is paid only once.
            Has(r.Out, "error: " + Claim[6..] + " is not showing");
            // 102 is the 2-diamond reward shown in s[2] on top of the 100 held before it.
            Has(s[3], "diamondLabel text=\"102\"", "titleLabel text=\"Dog\"");
            // Exactly two berry bubbles are on the map, counted rather than just found.
            Assert.Equal(2, Regex.Matches(s[3], "map bubble berry_1001").Count);
            Has(s[4], "[0]/countLabel text=\"Owned: 1\"");
            Lacks(s[4], "HandBookLabel(Clone)[0]/newLabel", "HandBook2Label(Clone)[0]/newLabel"); // the lit bush and gem stay new
        }

        [Fact]
        public void PortraitUnlocksOnceItsEntryIsKnown()
        {
            string data = Play.NewData();
            Session r = Play.Run(data, [.. Play.NewGame, Head, "show", "click HeadPanel/Root/grid/HeadLabel[2]", "click HeadPanel/Root/Close", .. Kitten, Close, Head, "show",
                "click HeadPanel/Root/Close", Book, "click HandBookPanel/Root/typeGrid/AnimalTypeLabel2[3]", "click HandBookPanel/Root/grid/HandBookLabel[0]", "wait 0.5", Claim,
                "click HandBook2Panel/Root/Close", "click HandBookPanel/Root/Close", Head, "click HeadPanel/Root/grid/HeadLabel[1]", "click HeadPanel/Root/Sure", "show", .. Save]);
            string[] s = Shows(r);
            // The third portrait is locked and disabled, so clicking it only logs an error.
            Has(s[0], "HeadLabel(Clone)[0] toggle=on", "HeadLabel(Clone)[1]/lockLabel", "HeadLabel(Clone)[2] toggle=off(disabled)");
            Has(r.Out, "error: HeadPanel/Root/grid/HeadLabel[2] is not interactable");
            // After the kitten, the second portrait is still disabled until its handbook entry is
            // claimed.
            Has(s[1], "HeadLabel(Clone)[1] toggle=off(disabled)");
            // Choosing the second portrait sets the head sprite to head_2.
            Has(s[2], "Root/HeadPanel sprite=head_2");
            s = Shows(Play.Run(data, [.. Continue, Head, "show"]));
            // The chosen portrait and its unlock survive the save.
            Has(s[0], "HeadLabel(Clone)[1] toggle=on");
            Lacks(s[0], "HeadLabel(Clone)[1]/lockLabel");
        }

        [Fact]
        public void HintsComeWithABuildingsFirstLevelAndStay()
        {
            string data = Play.NewData();
            string[] s = Shows(Play.Run(data, [.. Play.NewGame, Hint, "show", "click HintPanel/Root/Close", "wait 1.5", .. Kitten, Close, .. Build("13.1"), "show",
                "click HintPanel/Root/grid/AnimalTypeLabel2[0]", "show", .. Save]));
            // A new game lists only the tree's hint.
            Has(s[0], "AnimalTypeLabel2(Clone)/iconLabel sprite=hint_tree");
            Has(s[1], "text=\"Upgrading...\"");
            // The tower's first level adds its hint and selects it.
            Has(s[2], "Root/textLabel text=\"Send an animal to find maps.\"", "AnimalTypeLabel2(Clone)[1] toggle=on");
            Has(s[3], "Root/textLabel text=\"Upgrade the tree to open more.\"");
            // The tower hint is still listed after the save is continued.
            Has(Shows(Play.Run(data, [.. Continue, Hint, "show"]))[0], "AnimalTypeLabel2(Clone)[1]/iconLabel sprite=hint_tower");
        }

        [Fact]
        public void ASaveWithoutSeenHintsGetsThoseOfItsBuildings()
        {
            string data = Play.NewData();
            // A new game alone writes save_0.sav, which is edited next.
            Play.Run(data, Play.NewGame);
            string file = Path.Combine(data, "Save", "Saves", "save_0.sav");
            // Empties the HintManager element so the save holds no seen hints; loading must
            // rebuild them from the buildings that stand.
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "<HintManager [^>]*>", "<HintManager />"));
            Has(Shows(Play.Run(data, [.. Continue, Hint, "show"]))[0], "AnimalTypeLabel2(Clone)/iconLabel sprite=hint_tree");
        }
    }
}
