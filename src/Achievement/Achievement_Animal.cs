using System.Linq;
using Valvara.Manager;

namespace Valvara
{
    /// <summary>
    /// 吸收特定外观的动物
    /// </summary>
    public class Achievement_Animal : Achievement_AddCount
    {
        public Achievement_Animal()
        {

        }

        public Achievement_Animal(AchievementConfig config) : base(config)
        {
        }

        protected override void TestHistory()
        {
            // Overwrites count with the number of animals currently present whose model id matches
            // testing, rather than adding to it.
            count = TransientSingleton<AnimalManager>.CurrentInstance.animalList.Where(x => x.GetConfig<ModelConfig>().id.Equals(GetConfig<AchievementConfig>().testing)).Count();
        }

        public override void TestAdd(params object[] values)
        {
            // Needs at least one value; object Equals also fails when the boxed types differ.
            if (values[0].Equals(GetConfig<AchievementConfig>().testing))
            {
                count++;
            }
        }
    }
}
