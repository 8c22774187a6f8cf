using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 建筑商店配置
    /// </summary>
    public class BuildShopConfig : Config
    {
        /// <summary>
        /// Same field names and types as ShopConfig's fields.
        /// </summary>
        public int level;
        public int unlock;
        public string[] item;
        public IntRange number;

    }
}
