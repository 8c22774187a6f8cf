using Valvara.Util;

namespace Valvara
{

    /// <summary>
    /// 交易朋友的配置
    /// </summary>
    public class TradeFriendConfig : Config
    {
        /// <summary>
        /// 经验
        /// </summary>
        public int exp;

        /// <summary>
        /// 获得的奖励
        /// </summary>
        public IDCount[] reward = new IDCount[0];
    }
}
