using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 交易配置
    /// </summary>
    public class TradeConfig : Config
    {
        /// <summary>
        /// 需求
        /// </summary>
        public IDCount[] need;
        /// <summary>
        /// 朋友度等级
        /// </summary>
        public int friendLevel;
        /// <summary>
        /// 时间
        /// </summary>
        public int time;
        /// <summary>
        /// 奖励
        /// </summary>
        public IDRangeCount[] reward;
        /// <summary>
        /// 朋友度
        /// </summary>
        public int friend;
        
    }
}
