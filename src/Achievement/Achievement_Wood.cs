using Valvara.Manager;

namespace Valvara
{
    /// <summary>
    /// 达到木头上限的类型
    /// </summary>
    public class Achievement_Wood : Achievement_CompareValue
    {
        public Achievement_Wood()
        {

        }
        
        public Achievement_Wood(AchievementConfig config) : base(config)
        {
        }

        protected override void TestHistory()
        {
            // Progress mirrors WoodMax directly, so count drops whenever WoodMax drops.
            count = TransientSingleton<GameDataManager>.CurrentInstance.WoodMax;
        }

        public override void Test()
        {
            
        }
        public override void TestAdd(params object[] values)
        {
            // Event values are ignored; count is read again from WoodMax.
            count = TransientSingleton<GameDataManager>.CurrentInstance.WoodMax;
        }
    }
}
