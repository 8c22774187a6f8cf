using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Valvara.Manager
{
    /// <summary>
    /// 角色管理器：地图上所有的Actor
    /// </summary>
    public class ActorManager : TransientSingleton<ActorManager>
    {
        #region 变量
        private List<Actor> actors = new List<Actor>();

        public List<Actor> Actors
        {
            get
            {
                return actors;
            }
        }
        #endregion
        #region 功能
        public void Init()
        {
            actors.Clear();
        }

        /// <summary>
        /// 在格子上创建并占据格子（sun为阴影中解锁所需的阳光）
        /// </summary>
        public Actor CreatActor(ActorConfig config, AstarClass.Node node, MapManager mapManager, int sun = 0)
        {
            // New has already added the actor to the list; occupying the node is extra to this
            // overload.
            Actor actor = New(config, node.position, mapManager, sun);
            actor.Occupy(node.position);
            actor.SetRenderer();
            return actor;
        }

        /// <summary>
        /// 在位置上创建，占据与移动由调用者决定
        /// </summary>
        public Actor CreatActor(ActorConfig config, Vector2 pos, MapManager mapManager)
        {
            return New(config, pos, mapManager, 0);
        }

        private Actor New(ActorConfig config, Vector2 pos, MapManager mapManager, int sun)
        {
            //有休息时间的是小屋
            Actor actor = config.rest_time > 0 ? new Hovel(config, pos, mapManager, sun) : new Actor(config, pos, mapManager, sun);
            // Every actor is tracked from creation, whether or not it occupies a node.
            actors.Add(actor);
            return actor;
        }

        public void Remove(Actor actor)
        {
            actors.Remove(actor);
        }

        /// <summary>
        /// 移除一个该配置的物体（博物馆上交）
        /// </summary>
        public void Remove(string id)
        {
            // Skips actors still needing sun. Ordering by beCarry puts uncarried ones first (false
            // before true). If nothing matches, nothing happens.
            Actor actor = actors.Where(x => !x.NeedSun && x.config.id.Equals(id)).OrderBy(x => x.beCarry).FirstOrDefault();
            if (actor != null)
            {
                actor.Destory();
            }
        }

        public void Update(float deltaTime)
        {
            // Iterates a snapshot so the list can change during an update; actors flagged destory
            // are skipped.
            foreach (Actor actor in actors.ToArray())
            {
                if (!actor.destory)
                {
                    actor.Update(deltaTime);
                }
            }
        }

        public void TickMin()
        {
            foreach (Actor actor in actors.ToArray())
            {
                if (!actor.destory)
                {
                    actor.TickMin();
                }
            }
        }

        /// <summary>
        /// 读档后补上新版本加入的初始物体（Other/initItem，由InitItemManager生成）：仍在锁定或阴影中且空着的格子
        /// </summary>
        public void HotUpdate()
        {
            TextAsset asset = Resources.Load<TextAsset>("Other/initItem");
            // A missing asset means there is nothing to add.
            if (asset == null)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(asset.text);
            MapManager map = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap;
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                InitItem item = new InitItem();
                item.Serialize(n as XmlElement);
                AstarClass.Node node = map.astarPath.GetNode(item.pos);
                // Only empty nodes that are still Lock or Mask are filled. A created actor
                // occupies its node, so running this again on the same save adds nothing twice.
                if (node != null && node.actor == null && (node.nodeState == AstarClass.NodeState.Lock || node.nodeState == AstarClass.NodeState.Mask))
                {
                    CreatActor(DefDatabase<ActorConfig>.GetNamed(item.id), node, map, item.sun);
                }
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            if (Scribe.mode == LoadSaveMode.Load)
            {
                foreach (XmlNode n in rootNode.ChildNodes)
                {
                    // The element name is the runtime class name, so subclasses such as Hovel load
                    // as themselves.
                    Actor actor = Activator.CreateInstance(Type.GetType("Valvara." + n.Name)) as Actor;
                    actors.Add(actor);
                    actor.Serialize(n as XmlElement);
                }
            }
            else
            {
                // Snapshot, because serializing may destroy an actor during the loop.
                foreach (Actor actor in actors.ToArray())
                {
                    XmlElement node = Singleton<FileManager>.Instance.GetNode(rootNode, actor.GetType().Name);
                    actor.Serialize(node);
                    //被携带的存档时销毁
                    if (actor.destory)
                    {
                        // The element is written first and then taken out, so destroyed actors are
                        // not in the save.
                        rootNode.RemoveChild(node);
                    }
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            actors.Clear();
        }
        #endregion
    }
}
