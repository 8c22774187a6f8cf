using Valvara.Manager;

namespace Valvara
{
    public class Achievement_Light : Achievement_AddCount
    {
        public Achievement_Light()
        {

        }
        public Achievement_Light(AchievementConfig config) : base(config)
        {
        }

        public override void Test()
        {
           
        }

        public override void TestAdd(params object[] values)
        {
            // values[0] must be a boxed int, such as the Purify range.
            count += (int)values[0];
        }
    }
}
