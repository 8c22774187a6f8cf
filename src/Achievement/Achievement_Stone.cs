using Valvara.Manager;

namespace Valvara
{
    /// <summary>
    /// 达到石头上限的类型
    /// </summary>
    public class Achievement_Stone : Achievement_CompareValue
    {
        public Achievement_Stone()
        {

        }

        public Achievement_Stone(AchievementConfig config) : base(config)
        {
        }

        protected override void TestHistory()
        {
            // Progress mirrors StoneMax directly, so count drops whenever StoneMax drops.
            count = TransientSingleton<GameDataManager>.CurrentInstance.StoneMax;
        }

        public override void Test()
        {
            
        }

        public override void TestAdd(params object[] values)
        {
            // Event values are ignored; count is read again from StoneMax.
            count = TransientSingleton<GameDataManager>.CurrentInstance.StoneMax;
        }
    }
}
