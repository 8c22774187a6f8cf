using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 商店的配置
    /// </summary>
    public class ShopConfig : Config
    {
        /// <summary>
        /// 等级
        /// </summary>
        public int level;
        /// <summary>
        /// 解锁需要的积分
        /// </summary>
        public int unlock;
        /// <summary>
        /// 拥有的道具
        /// </summary>
        public string[] item;
        /// <summary>
        /// 道具的数量范围
        /// </summary>
        public IntRange number;
        
    }
}
