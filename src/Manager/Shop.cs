/*
 * Holds one shop entry: an actor config, a count, and the total price for that count.
 */
using System.Xml;
using Valvara.Util;


namespace Valvara.Manager
{
    public class Shop
    {
        public ActorConfig config;

        public int count;

        public int allMoney;

        public Shop()
        {

        }

        public Shop(string id,int count)
        {
            config = DefDatabase<ActorConfig>.GetNamed(id);
            this.count = count;
            // The total is the first shopMoney entry's count times this count: 5 per item and 3
            // items give 15.
            allMoney = config.shopMoney[0].count * count;
        }

        public void Serialize(XmlElement rootNode)
        {
            Scribe.SerializeConfig(rootNode, ref config);

            Scribe.SerializeInt(rootNode, "count", ref count);
            Scribe.SerializeInt(rootNode, "allMoney", ref allMoney);
        }
    }
}
