using System.Xml;
using UnityEngine;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    public abstract class Achievement : Thing
    {
        /// <summary>
        /// 达成最终目标
        /// </summary>
        protected bool complete;
        
        /// <summary>
        /// 进度的计数器
        /// </summary>
        protected int count;

        /// <summary>
        /// 检测现存事物的总数
        /// </summary>
        public abstract void Test();

        /// <summary>
        ///  检测一个新的事物加入时会引起的改变
        /// </summary>
        public abstract void TestAdd(params object[] values);

        public Achievement()
        {

        }

        public Achievement(AchievementConfig config)
        {
            this.config = config;
        }
        /// <summary>
        /// Tick在任务成就中成就达成检测引起的改变
        /// </summary>
        public void TaskAchievementAdd(object[] values)
        {
            // Once complete, later events are ignored until Reset clears the flag.
            if (complete)
            {
                return;
            }
            TestAdd(values);
            // The goal is met when count reaches the configured count, which defaults to 1.
            complete = count >= GetConfig<AchievementConfig>().count;
            if (complete)
            {
                // If Steam is not working, complete is undone so a later call tests and unlocks
                // again.
                if (!SteamManager.Instance.work)
                {
                    complete = false;
                    return;
                }
                Singleton<ServerInterfaceManager>.Instance.unlockAchievement(GetConfig<AchievementConfig>().id);
            }
        }
        
        /// <summary>
        /// Rebuilds progress from the current game state through TestHistory instead of from a
        /// single event.
        /// </summary>
        public virtual void TickHistory()
        {
            if (complete)
            {
                return;
            }
            TestHistory();
            complete = count >= GetConfig<AchievementConfig>().count;
            if (complete)
            {
                if (!SteamManager.Instance.work)
                {
                    complete = false;
                    return;
                }
                Singleton<ServerInterfaceManager>.Instance.unlockAchievement(GetConfig<AchievementConfig>().id);
            }
        }

        protected virtual void TestHistory()
        {

        }
        /// <summary>
        /// 重置进度（成就可能是重复刷的）
        /// </summary>
        public void Reset()
        {
            complete = false;
            count = 0;
        }
        public override void Serialize(XmlElement rootData)
        {
            base.Serialize(rootData);
            // Saving complete stops an unlocked achievement from being unlocked again after
            // loading; count defaults to 0.
            Scribe.SerializeBool(rootData, "complete", ref complete);
            Scribe.SerializeInt(rootData, "count", ref count, 0);
        }
    }
}
