using Valvara.Manager;
namespace Valvara
{
    public class Achievement_Animalnumber : Achievement_AddCount
    {

        public Achievement_Animalnumber()
        {

        }

        public Achievement_Animalnumber(AchievementConfig config) : base(config)
        {
        }

        protected override void TestHistory()
        {
            // Overwrites count with the current number of animals instead of adding to it.
            count = TransientSingleton<AnimalManager>.CurrentInstance.animalList.Count;

        }
    }
}
