using UnityEngine;
using Valvara.Manager;

namespace Valvara
{
    public class Achievement_CompareValue : Achievement
    {
        public Achievement_CompareValue()
        {

        }

        public Achievement_CompareValue(AchievementConfig config) : base(config)
        {
        }

        public override void Test()
        {

        }
        
        public override void TestAdd(params object[] values)
        {
            // Subclasses such as Achievement_Point override this to assign an absolute value.
            count ++;
        }

    }
}
