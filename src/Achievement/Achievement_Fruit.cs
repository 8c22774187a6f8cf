using Valvara.Manager;

namespace Valvara
{
    /// <summary>
    /// 达到水果上限的类型
    /// </summary>
    public class Achievement_Fruit : Achievement_CompareValue
    {

        public Achievement_Fruit()
        {

        }

        public Achievement_Fruit(AchievementConfig config) : base(config)
        {
        }

        protected override void TestHistory()
        {
            // Progress mirrors FoodMax directly, so count drops whenever FoodMax drops.
            count = TransientSingleton<GameDataManager>.CurrentInstance.FoodMax;
        }

        public override void Test()
        {
            
        }

        /// <summary>
        /// Event values are ignored; count is read again from FoodMax.
        /// </summary>
        public override void TestAdd(params object[] values)
        {
            count = TransientSingleton<GameDataManager>.CurrentInstance.FoodMax;
        }
    }
}
