using System.Xml;

namespace Valvara.Manager;

/// <summary>
/// 建筑商店的一格：卖的建筑与剩余数量，价格由Formula按已买数量算
/// </summary>
public class BuildingShop
{
    public ActorConfig config;

    public int count;

    public BuildingShop()
    {
    }

    public BuildingShop(string id, int count)
    {
        // GetNamed logs a warning and returns null for an unknown id.
        config = DefDatabase<ActorConfig>.GetNamed(id);
        this.count = count;
    }

    public void Serialize(XmlElement rootNode)
    {
        // The config is stored as a reference and resolved back to the shared instance on load.
        Scribe.SerializeConfig(rootNode, ref config);
        Scribe.SerializeInt(rootNode, "count", ref count);
    }
}
