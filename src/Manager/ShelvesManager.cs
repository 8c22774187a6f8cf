/*
 * Keeps shelf slots of ActorConfig in rows of five, maxLine rows in all, where an empty slot is
 * null. Slots are filled, read and cleared by index, whole rows are read with Take, and AddUnlock
 * grows the shelf by one row without moving existing items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Valvara.Util;

namespace Valvara.Manager
{
    //货架管理器
    public class ShelvesManager : TransientSingleton<ShelvesManager>
    {

        private ActorConfig[] actorArray;
        private int maxLine=2;

        public void Init()
        {
            actorArray = new ActorConfig[0];
        }

        /// <summary>
        /// Two rows of five give 10 slots.
        /// </summary>
        public void NewGame()
        {
            maxLine = 2;
            actorArray = new ActorConfig[maxLine * 5];
        }

        public List<ActorConfig> GetList
        {
            get
            {
                return actorArray.Where(x => x != null).ToList();
            }
        }

        public int MaxLine
        {
            get
            {
                return maxLine;
            }
        }

        /// <summary>
        /// True when no slot is null, which includes an empty array such as the one Init leaves.
        /// </summary>
        public bool Full
        {
            get
            {
                for (int i = 0; i < actorArray.Length; i++)
                {
                    if (actorArray[i] == null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Fills the first null slot; when the shelf is full, the config is dropped without notice.
        /// </summary>
        public void Add(ActorConfig actorConfig)
        {
            for (int i = 0; i < actorArray.Length; i++)
            {
                if (actorArray[i] == null)
                {
                    actorArray[i] = actorConfig;
                    return;
                }
            }
        }

        public void AddUnlock()
        {
            maxLine++;

            // Existing items keep their indices; five null slots are appended as the new row.
            List<ActorConfig> newArray = new List<ActorConfig>(actorArray);
            for (int i = 0; i < 5; i++)
            {
                newArray.Add(null);
            }
            actorArray = newArray.ToArray();

            //刷新UI
            Singleton<UIManager>.Instance.GetPanel<UI.ShelvesPanel>().NeedRefresh();
        }

        public void Update(float deltaTime)
        {

        }

        //更新板块
        public List<ActorConfig> Take(int startIndex)
        {
            // Returns five consecutive slots, nulls included, so startIndex + 4 must lie within
            // the array.
            List<ActorConfig> list = new List<ActorConfig>();
            for (int i = 0; i < 5; i++)
            {
                list.Add(actorArray[startIndex + i]);
            }
            return list;
        }

        //获取
        public ActorConfig Get(int index)
        {
            return actorArray[index];
        }

        //设置
        public void Set(int index,ActorConfig actorConfig)
        {
            actorArray[index] = actorConfig;
        }

        public void Remove(int index)
        {
            actorArray[index] = null;
        }

        /// <summary>
        /// Clears only the first slot holding that config, so any duplicates elsewhere remain.
        /// </summary>
        public void Remove(Config config)
        {
            for (int i = 0; i < actorArray.Length; i++)
            {
                if (actorArray[i] != null)
                {
                    if (actorArray[i] == config)
                    {
                        actorArray[i] = null;
                        return;
                    }
                }
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            Scribe.SerializeInt(rootNode, "maxLine", ref maxLine);
            Scribe.SerializeConfigArray<ActorConfig>(rootNode, "actorList", ref actorArray);
            // An empty array, whether read back or being saved, is replaced by 10 slots, the size
            // of a new game's two rows.
            if (actorArray.Length == 0)
            {
                actorArray = new ActorConfig[10];
            }
        }
    }
}
