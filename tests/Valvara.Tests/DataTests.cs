using System.Collections.Generic;
using System.Linq;
using Valvara.Manager;
using Valvara.Util;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>The shipped tables, loaded by GameStateInit, and the parsers behind DefDatabase.</summary>
    [Collection("in-process game")]
    public class DataTests
    {
        /// <summary>
        /// Starts the game in this process once, before any test of the class. The named collection
        /// stops xUnit from running it in parallel with other classes sharing that state.
        /// </summary>
        static DataTests() => Play.InProcess();

        [Fact]
        public void EveryIdTheCodeNamesResolves()
        {
            foreach (string type in new[] { "tree", "itemshop", "buildshop", "port", "tower", "ballhouse", "museum", "basement" })
            {
                Assert.NotNull(DefDatabase<HintConfig>.GetNamed("hint_" + type));
                // Each building type needs a hint and a level-1 config.
                Assert.Contains(DefDatabase<StaticBuildingConfig>.AllDefs, c => c.type == type && c.level == 1);
            }
            Assert.NotNull(DefDatabase<StaticBuildingConfig>.GetNamed("itemshop_0"));
            Assert.NotNull(DefDatabase<ShopConfig>.GetNamed("shopitem_1001"));
            Assert.NotNull(DefDatabase<BuildShopConfig>.GetNamed("1"));
            Assert.NotNull(DefDatabase<BuildShopConfig>.GetNamed("2"));
            for (int i = 1; i <= 4; i++) Assert.NotNull(DefDatabase<DrawConfig>.GetNamed("draw_" + i));
            Assert.NotNull(DefDatabase<WeatherConfig>.GetNamed("weather_1001"));
            Assert.NotNull(DefDatabase<VillageConfig>.GetNamed("village_1"));
            Assert.NotNull(DefDatabase<ActorConfig>.GetNamed("flower_1004").production);
            Assert.Equal("Too many bubbles", StringList.Get("Bubble Full"));
        }

        [Fact]
        public void ConfigFieldsAreParsedByType()
        {
            ActorConfig flower = DefDatabase<ActorConfig>.GetNamed("flower_1001");
            Assert.Equal(1, flower.level);
            Assert.Equal("flower_1002", flower.combine);
            // Map rewards keep the order in which the table lists them.
            Assert.Equal(new[] { ("diamond", 1), ("berry_1001", 1) }, flower.mapReward.Select(r => (r.id, r.count)));
            IDRange sun = DefDatabase<ActorConfig>.GetNamed("flower_1003").remixProduction;
            Assert.Equal(("sun", 1, 2), (sun.id, sun.range.min, sun.range.max));
            Assert.Equal(new UnityEngine.Vector2Int(2, 2), DefDatabase<ActorConfig>.GetNamed("statue_1001").size);
        }

        [Fact]
        public void ParsersReadEachFieldOfAValue()
        {
            Assert.Equal(new UnityEngine.Vector3(1.5f, -2f, 3f), "1.5,-2,3".String2Vector3());
            // The format is id:min~max:count.
            IDRangeCount rc = "egg:2~5:3".String2IDRangeCount();
            Assert.Equal(("egg", 2, 5, 3), (rc.id, rc.range.min, rc.range.max, rc.count));
            RangeFloat f = "0.5~1.25".String2RangeFloat();
            Assert.Equal((0.5f, 1.25f), (f.min, f.max));
        }

        [Fact]
        public void SavedListsAndDictionariesKeepEmptyStrings()
        {
            var node = new System.Xml.XmlDocument().CreateElement("test");
            var list = new List<string> { "a", "", "b", "" };
            var dic = new Dictionary<string, string> { { "k1", "" }, { "k2", "v" } };
            // Scribe.mode is global: the same node is written and then read back, with lists and
            // dictionaries in the same order.
            Scribe.mode = LoadSaveMode.Save;
            Scribe.SerializeList(node, "list", ref list);
            Scribe.SerializeDictionary(node, "dic", ref dic);
            Scribe.mode = LoadSaveMode.Load;
            Scribe.SerializeList(node, "list", ref list);
            Scribe.SerializeDictionary(node, "dic", ref dic);
            // Empty strings survive the round trip, including a trailing one.
            Assert.Equal(new[] { "a", "", "b", "" }, list);
            Assert.Equal(("", "v"), (dic["k1"], dic["k2"]));
        }
    }
}
