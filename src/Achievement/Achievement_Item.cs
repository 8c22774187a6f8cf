using System.Linq;
using Valvara.Manager;

namespace Valvara
{
    public class Achievement_Item : Achievement_AddCount
    {
        public Achievement_Item()
        {
           
        }

        public Achievement_Item(AchievementConfig config) : base(config)
        {
        }

        protected override void TestHistory()
        {
            // Counts every actor whose model config id equals testing.
            count = TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => x.GetConfig<ModelConfig>().id.Equals(GetConfig<AchievementConfig>().testing)).Count();
        }

        public override void TestAdd(params object[] values)
        {
            // values[0] is compared with testing by Equals, so callers pass the actor's config id.
            if (values[0].Equals(GetConfig<AchievementConfig>().testing))
            {
                count++;
            }
        }
    }
}
