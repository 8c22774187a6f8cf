using Valvara.Manager;

namespace Valvara
{
    public class Achievement_Point : Achievement_CompareValue
    {
        public Achievement_Point()
        {
           
        }
        
        public Achievement_Point(AchievementConfig config) : base(config)
        {
        }

        protected override void TestHistory()
        {
            // count is set to AnimalManager.Point, not added to it.
            count = TransientSingleton<AnimalManager>.CurrentInstance.Point;
        }

        public override void Test()
        {
            
        }

        public override void TestAdd(params object[] values)
        {
            // Event values are ignored; count is read again from AnimalManager.Point.
            count = TransientSingleton<AnimalManager>.CurrentInstance.Point;
        }
    }
}
