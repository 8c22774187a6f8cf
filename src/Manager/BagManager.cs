using System.Xml;

namespace Valvara.Manager
{
    /// <summary>
    /// 背包管理器：背包即地下室地图（GlobalMapManager.BagMap），其中的物品是该地图上的Actor
    /// </summary>
    public class BagManager : TransientSingleton<BagManager>
    {
        #region 功能
        /// <summary>
        /// 在背包地图上的（含在地下室里产出的）物体都标记为背包物品
        /// </summary>
        public void Update(float deltaTime)
        {
            MapManager bagMap = TransientSingleton<GlobalMapManager>.CurrentInstance.BagMap;
            foreach (Actor actor in TransientSingleton<ActorManager>.CurrentInstance.Actors)
            {
                // Recomputed every frame for all actors, so the flag follows a move between maps
                // and is cleared for anything outside the bag.
                actor.bag = actor.mapManager == bagMap;
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            //背包物品随Actor（bag、mapManager）由ActorManager存取，这里没有自己的数据
        }
        #endregion
    }
}
