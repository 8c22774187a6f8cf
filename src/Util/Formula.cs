using Valvara.Manager;

namespace Valvara.Util
{
    /// <summary>
    /// 价格公式
    /// </summary>
    public static class Formula
    {
        /// <summary>
        /// 建筑商店的价格：每买过一个就多一份单价
        /// </summary>
        public static int BuildingMoney(ActorConfig config, int index)
        {
            // An id that was never bought leaves count at 0. With a unit price of 100, the third
            // purchase costs 300.
            TransientSingleton<GameDataManager>.CurrentInstance.buyBuildingCount.TryGetValue(config.id, out int count);
            return config.shopMoney_per[index].count * (count + 1);
        }

        /// <summary>
        /// 单抽的食物：每抽过一次就多一份单价
        /// </summary>
        public static int Draw01(int drawCount)
        {
            return DefDatabase<DrawConfig>.GetNamed("draw_1").food_per * (drawCount + 1);
        }

        /// <summary>
        /// 十连抽的食物：接下来十抽的价格之和
        /// </summary>
        public static int Draw10(int drawCount)
        {
            // Sums the prices of draws n+1..n+10: 10n + 55 (1+…+10 = 55 when n = 0). It uses
            // draw_2's food_per, not draw_1's.
            return DefDatabase<DrawConfig>.GetNamed("draw_2").food_per * (drawCount * 10 + 55);
        }
    }
}
