using Valvara.Manager;

namespace Valvara
{
    public abstract class Achievement_AddCount : Achievement
    {
        public Achievement_AddCount()
        {
           
        }

        public Achievement_AddCount(AchievementConfig config) : base(config)
        {
        }

        public override void Test()
        {
            
        }

        /// <summary>
        /// Every reported event adds exactly one, whatever values are passed.
        /// </summary>
        public override void TestAdd(params object[] values)
        {
            count++;
        }
    }
}
