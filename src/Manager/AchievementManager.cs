using System;
using System.Collections.Generic;
using System.Xml;

namespace Valvara.Manager
{
    /// <summary>
    /// 成就管理器：每个成就配置对应一个成就，由事件推进进度
    /// </summary>
    public class AchievementManager : TransientSingleton<AchievementManager>
    {
        /// <summary>
        /// 所有成就
        /// </summary>
        private List<Achievement> achievements = new List<Achievement>();

        public void Init()
        {
            achievements.Clear();
        }

        /// <summary>
        /// 新游戏：按配置创建全部成就
        /// </summary>
        public void NewGame()
        {
            // Adds without clearing, so Init must run first or achievements would be duplicated.
            foreach (AchievementConfig config in DefDatabase<AchievementConfig>.AllDefs)
            {
                achievements.Add(Creat(config));
            }
        }

        private Achievement Creat(AchievementConfig config)
        {
            // The class is found as "Valvara." plus config.type and gets the config in its
            // constructor. An unknown type name makes Type.GetType return null and CreateInstance
            // throw.
            return Activator.CreateInstance(Type.GetType("Valvara." + config.type), config) as Achievement;
        }

        /// <summary>
        /// 事件传给所有T类型的成就
        /// </summary>
        public void TaskAddByType<T>(params object[] values) where T : Achievement
        {
            foreach (Achievement achievement in achievements)
            {
                // "is T" also matches subclasses of T.
                if (achievement is T)
                {
                    achievement.TaskAchievementAdd(values);
                }
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            if (Scribe.mode == LoadSaveMode.Load)
            {
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    // The element name is the runtime class name written on save, built with its
                    // parameterless constructor.
                    Achievement achievement = Activator.CreateInstance(Type.GetType("Valvara." + node.Name)) as Achievement;
                    achievement.Serialize(node as XmlElement);
                    // An achievement whose config did not resolve is dropped; CrossReference
                    // re-creates it from its config.
                    if (achievement.config != null)
                    {
                        achievements.Add(achievement);
                    }
                }
            }
            else
            {
                foreach (Achievement achievement in achievements)
                {
                    achievement.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, achievement.GetType().Name));
                }
            }
        }

        /// <summary>
        /// 读档第二阶段：补上存档后新增的成就，再按现存事物检测
        /// </summary>
        public void CrossReference()
        {
            foreach (AchievementConfig config in DefDatabase<AchievementConfig>.AllDefs)
            {
                // Compares by reference, keeping one achievement per config.
                if (!achievements.Exists(x => x.config == config))
                {
                    achievements.Add(Creat(config));
                }
            }
            foreach (Achievement achievement in achievements)
            {
                // Runs after the list is complete, so newly added achievements also check the
                // existing state.
                achievement.TickHistory();
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            achievements.Clear();
        }
    }
}
