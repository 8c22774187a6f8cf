using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Valvara.Manager
{
    /// <summary>
    /// 泡泡管理器：地图放不下的物体装进泡泡，点击后释放
    /// </summary>
    public class BubbleManager : TransientSingleton<BubbleManager>
    {
        #region 变量
        /// <summary>
        /// 泡泡上限
        /// </summary>
        public readonly int maxCount = 100;

        private List<Bubble> bubbles = new List<Bubble>();
        #endregion
        #region 功能
        public void Init()
        {
            // Init replaces the list; NewGame clears the same instance.
            bubbles = new List<Bubble>();
        }

        public void NewGame()
        {
            bubbles.Clear();
        }

        public bool IsFull
        {
            get
            {
                // Creat never checks this, so callers must.
                return bubbles.Count >= maxCount;
            }
        }

        /// <summary>
        /// 在主地图上离中心最近、没有泡泡的格子上创建
        /// </summary>
        public Bubble Creat(Config config)
        {
            MapManager map = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap;
            Vector2 center = map.terrain.transform.position;
            // Only nodes without a bubble that are Normal or DirMask qualify. If none is found,
            // the bubble goes at the map center and may share a node.
            AstarClass.Node node = map.astarPath.FindNearNode(center, x => x.bubbles.Count == 0 &&
                (x.nodeState == AstarClass.NodeState.Normal || x.nodeState == AstarClass.NodeState.DirMask));
            return Creat(config, node == null ? center : node.position);
        }

        public Bubble Creat(Config config, Vector2 pos)
        {
            Bubble bubble = new Bubble(config, pos);
            AstarClass.Node node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.GetNode(pos);
            // Off-grid bubbles are still tracked in the list but belong to no node and keep
            // localPos false.
            if (node != null)
            {
                node.bubbles.Add(bubble);
                bubble.localPos = true;
            }
            bubbles.Add(bubble);
            return bubble;
        }

        public void Remove(Bubble bubble)
        {
            bubbles.Remove(bubble);
            // The node is looked up from the bubble's current position.
            AstarClass.Node node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.GetNode(bubble.GetPos);
            if (node != null)
            {
                node.bubbles.Remove(bubble);
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            if (Scribe.mode == LoadSaveMode.Load)
            {
                foreach (XmlNode n in rootNode.ChildNodes)
                {
                    Bubble bubble = new Bubble();
                    bubbles.Add(bubble);
                    bubble.Serialize(n as XmlElement);
                }
            }
            else
            {
                foreach (Bubble bubble in bubbles)
                {
                    bubble.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, bubble.GetType().Name));
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            bubbles.Clear();
        }
        #endregion
    }
}
