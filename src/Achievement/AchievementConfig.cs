using UnityEngine;

namespace Valvara
{
    /// <summary>
    /// 成就的配置
    /// </summary>
    public class AchievementConfig : Config
    {
        public string type;
        public string testing;
        public int value;
        /// <summary>
        /// This is the target for Achievement.count; the default of 1 makes a single event enough.
        /// </summary>
        public int count = 1;
    }
}
