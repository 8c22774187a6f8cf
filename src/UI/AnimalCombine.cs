/*
 * Pairs an animal model with its config, or holds a config alone with model left null, together
 * with a num count.
 */
namespace Valvara.UI
{
    public class AnimalCombine
    {
        public Model model;
        public Config config;
        public int num;
        public AnimalCombine(Model model)
        {
            this.model = model;
            this.config = model.config;
        }
        public AnimalCombine(Config config)
        {
            this.config = config;
        }
    }
}
