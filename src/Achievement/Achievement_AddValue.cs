namespace Valvara
{
    public class Achievement_AddValue : Achievement
    {
        public Achievement_AddValue()
        {

        }
        public Achievement_AddValue(AchievementConfig config) : base(config)
        {
        }
        public override void Test()
        {
            
        }

        /// <summary>
        /// This only counts events; the passed values are never read.
        /// </summary>
        public override void TestAdd(params object[] values)
        {
            count++;
        }
    }
}
