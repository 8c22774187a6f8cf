/*
 * Tracks handbook entries in two lists. AddUnlock puts an entry into newUnlocks, where it counts
 * as new, and Reward moves it into unlocks. UnlockState reports New, Unlock or Lock from these
 * lists, and the click methods open the handbook detail panel. Serialize persists both lists and
 * removes duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Valvara.UI;

namespace Valvara.Manager
{
    /// <summary>
    /// 图鉴管理器
    /// </summary>
    public class HandBookManager : TransientSingleton<HandBookManager>
    {
        #region 变量
        /// <summary>
        /// 已解锁
        /// </summary>
        private List<ModelConfig> unlocks = new List<ModelConfig>();

        /// <summary>
        /// 新解锁
        /// </summary>
        private List<ModelConfig> newUnlocks = new List<ModelConfig>();

        /// <summary>
        /// True while at least one entry is waiting in the new list; these are only removed from
        /// there by Reward.
        /// </summary>
        public bool HaveNew
        {
            get
            {
                return newUnlocks.Count > 0;
            }
        }
        #endregion
        #region 功能
        public void Init()
        {

        }

        /// <summary>
        /// Opens the oldest new entry, which is the first one added. It doesn't move the entry, so
        /// it stays new until Reward is called for it.
        /// </summary>
        public void ClickNew()
        {
           if(newUnlocks.Count>0)
            {
                ModelConfig config = newUnlocks[0];
                Singleton<UIManager>.Instance.GetPanel<HandBookPanel>().NeedRefresh();
                Singleton<UIManager>.Instance.GetPanel<HandBook2Panel>().Show(config);
            }
        }
        
        public void Click(ModelConfig config)
        {
            
            Singleton<UIManager>.Instance.GetPanel<HandBookPanel>().NeedRefresh();
            Singleton<UIManager>.Instance.GetPanel<HandBook2Panel>().Show(config);
        }

        public HandBookState UnlockState(ModelConfig config)
        {
            // A level-0 animal has no handbook state of its own. Its state is that of the actor
            // config whose id is the animal id plus "_1001": for id "cat", the actor "cat_1001".
            if (config is AnimalConfig && ((AnimalConfig)config).level == 0)
            {
                //特殊处理，需要判断对应动物是否开放
                ActorConfig actorConfig = DefDatabase<ActorConfig>.GetNamed(config.id + "_1001");
                if (newUnlocks.Contains(actorConfig))
                {
                    return HandBookState.New;
                }
                else if (unlocks.Contains(actorConfig))
                {
                    return HandBookState.Unlock;
                }
                else
                {
                    return HandBookState.Lock;
                }
            }
            else
            {
                if (newUnlocks.Contains(config))
                {
                    return HandBookState.New;
                }
                else if (unlocks.Contains(config))
                {
                    return HandBookState.Unlock;
                }
                else
                {
                    return HandBookState.Lock;
                }
            }
        }

        /// <summary>
        /// Matches by prefix over both lists: key "fish" is found for an entry "fish_01" whether it
        /// is new or already rewarded.
        /// </summary>
        public bool HaveKey(string key)
        {
            foreach (var item in newUnlocks)
            {
                if (item.id.StartsWith(key))
                {
                    return true;
                }
            }

            foreach (var item in unlocks)
            {
                if (item.id.StartsWith(key))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Remove does nothing if the config was not new. Add does not check for duplicates, which
        /// Serialize's Distinct removes later.
        /// </summary>
        public void Reward(ModelConfig config)
        {
            Singleton<UIManager>.Instance.GetPanel<HandBookPanel>().NeedRefresh();
            newUnlocks.Remove(config);
            unlocks.Add(config);
        }

        public void AddUnlock(ModelConfig config)
        {
            // Actor configs with no handbook value are never recorded.
            if (config is ActorConfig && string.IsNullOrEmpty(((ActorConfig)config).handbook))
            {
                return;
            }

            if (unlocks.Contains(config))
            {
                return;
            }
            if (newUnlocks.Contains(config))
            {
                return;
            }

            // The new-item popup appears only when the direction manager reports CanWeather and
            // the config's newItem flag is set. The entry is still added to the new list when no
            // popup is shown.
            if (TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
            {
                if (config is AnimalConfig)
                {
                    if (((AnimalConfig)config).newItem)
                    {
                        Singleton<UIManager>.Instance.GetPanel<NewItemPanel>().Show(config);
                    }

                }
                else if (config is ActorConfig)
                {
                    if (((ActorConfig)config).newItem)
                    {
                        Singleton<UIManager>.Instance.GetPanel<NewItemPanel>().Show(config);
                    }
                }
            }
            newUnlocks.Add(config);
        }

        public void Serialize(XmlElement rootNode)
        {
            // Duplicates are removed after each list is read or written. Because the list is
            // passed by ref, this applies when saving as well as when loading.
            Scribe.SerializeConfigList(rootNode, "unlocks", ref unlocks);
            unlocks = unlocks.Distinct().ToList();
            Scribe.SerializeConfigList(rootNode, "newUnlocks", ref newUnlocks);
            newUnlocks = newUnlocks.Distinct().ToList();
        }
        #endregion
    }
}
