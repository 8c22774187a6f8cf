/*
 * Hands out sequential ids to Things and keeps a registry of them. CrossReference and InitLater
 * run through the whole registry. Only the id counter is written by Serialize.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Valvara.Manager
{
    /// <summary>
    /// id管理器
    /// </summary>
    public class IdManager : TransientSingleton<IdManager>
    {
        #region 变量
        /// <summary>
        /// 当前id
        /// </summary>
        private int id = 0;

        /// <summary>
        /// 所有物体
        /// </summary>
        private List<Thing> things = new List<Thing>();
        #endregion
        #region 功能
        public void Serialize(XmlElement rootNode)
        {
            Scribe.SerializeInt(rootNode, "id", ref id);
        }
        /// <summary>
        /// The current counter is assigned and then incremented. Example: if the id just given is
        /// int.MaxValue and three things are registered, they are renumbered 0, 1, 2, the counter
        /// becomes 3, and the increment makes the next id 4.
        /// </summary>
        public void NextId(Thing thing)
        {
            thing.SetId(id);
            things.Add(thing);
            if (id == int.MaxValue)
            {
                for (int i = 0; i < things.Count; i++)
                {
                    things[i].SetId(i);
                }
                id = things.Count;
            }
            id++;
        }

        /// <summary>
        /// Registers a thing without assigning or changing its id.
        /// </summary>
        public void AddThing(Thing thing)
        {
            things.Add(thing);
        }
        public void CrossReference()
        {
            for (int i = 0; i < things.Count; i++)
            {
                things[i].CrossReference();
            }
        }
        /// <summary>
        /// Two passes, so every thing's Init has run before any thing's InitLater.
        /// </summary>
        public void InitLater()
        {
            for (int i = 0; i < things.Count; i++)
            {
                things[i].Init();
            }
            for (int i = 0; i < things.Count; i++)
            {
                things[i].InitLater();
            }
        }
        /// <summary>
        /// Linear search that returns the first match. The result is null when no thing has the id,
        /// or when the match is not a T.
        /// </summary>
        public T Find<T>(int id) where T : Thing
        {
            foreach (Thing thing in things)
            {
                if(thing.GetId() == id)
                {
                    return thing as T;
                }
            }
            return null;
        }

        public Thing Find(int id)
        {
            foreach (Thing thing in things)
            {
                if (thing.GetId() == id)
                {
                    return thing;
                }
            }
            return null;
        }
        /// <summary>
        /// 删除物体
        /// </summary>
        /// <param name="target"></param>
        public void RemoveThing(Thing target)
        {
            try
            {
                things.Remove(target);
            }
            catch
            {
                Debug.Log("没有该物品");
            }
        }

        private Transform modelRoot;

        /// <summary>
        /// The lookup is done lazily and the result cached. Unity's == reports a destroyed object
        /// as null, so after a scene change the root is searched for again. If no object named
        /// ModelRoot exists, .transform throws.
        /// </summary>
        public Transform ModelRoot
        {
            get {
                if (modelRoot == null)
                {
                    modelRoot = GameObject.Find("ModelRoot").transform;
                }
                return modelRoot;

            }
        }

        /// <summary>
        /// Clears the registry. Any thing looked up afterwards is not found.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            things.Clear();
        }
        #endregion
    }
}
