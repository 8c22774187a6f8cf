using UnityEngine;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 洞口探索的配置
    /// </summary>
    public class DrawConfig : Config
    {
        /// <summary>
        /// 消耗的体力
        /// </summary>
        public int food_per;
        /// <summary>
        /// 消耗的道具
        /// </summary>
        public IDCount limit;
        /// <summary>
        /// 消耗的钻头
        /// </summary>
        public int diamond;
        /// <summary>
        /// 奖励的道具
        /// </summary>
        public IDCount[] reward;
    }
}
