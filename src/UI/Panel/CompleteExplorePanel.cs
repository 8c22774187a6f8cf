/*
 * Exploration result dialog. Show rolls the rewards once: one random pick from the map's produce
 * list per unit of bag summed across the exploring animals, tallied per item id. It adds a special
 * count taken from map.special.range. Refresh displays the map icon, the animal models and the
 * reward labels. Close spawns one bubble per reward unit through BubbleManager, so repeated
 * refreshes re-display the same roll.
 */
using System.Collections.Generic;
using System.Linq;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class CompleteExplorePanel : UIPanel
    {
        public MapIconLabel mapIconLabel;
        public UnityEngine.Transform[] animalAnchors;
        public ItemLabel[] rewardLabels;

        Exploringly exploringly;
        Dictionary<string, int> rewards = new Dictionary<string, int>();
        int specialReward;
        public void Show(Exploringly exploringly)
        {
            this.exploringly = exploringly;
            rewards.Clear();
            var map = DefDatabase<MapConfig>.GetNamed(exploringly.map);
            // The sum is fixed for the loop; for example, two animals with bag 2 and 3 give five
            // draws.
            for (int i = 0; i < exploringly.animalConfigs.Sum(x => x.bag); i++)
            {
                AddReward(ListUtil.RandomElement(map.produce));
            }
            // The value of special.range becomes the number of special items granted.
            specialReward = map.special.range.Value;

            Show();
        }

        void AddReward(string reward)
        {
            int count = 0;
            // The first sighting of an id stores 1; each later sighting increments it.
            if (!rewards.TryGetValue(reward, out count))
            {
                rewards.Add(reward, 1);
            }
            else
            {
                rewards[reward]++;
            }
        }

        protected override void Refresh()
        {
            base.Refresh();

            mapIconLabel.Clear();
            mapIconLabel.Show(exploringly.map);
            var exploringlyConfig = DefDatabase<MapConfig>.GetNamed(exploringly.map);
            for (int i = 0; i < animalAnchors.Length; i++)
            {
                // Removes the first child of each anchor, clearing the previous model before new
                // ones are placed.
                if (animalAnchors[i].childCount > 0)
                    UnityEngine.Object.Destroy(animalAnchors[i].GetChild(0).gameObject);
            }
            for (int i = 0; i < exploringly.animalConfigs.Count; i++)
            {
                var animal = UnityEngine.Object.Instantiate(exploringly.animalConfigs[i].Model, animalAnchors[i]);
                // Animal i goes to anchor i and is scaled by 150 before
                // UIUtil.SpriteRenderer2Image is applied.
                animal.transform.localScale = UnityEngine.Vector2.one * 150;
                UIUtil.SpriteRenderer2Image(animal, false);
            }
            for (int i = 0; i < rewardLabels.Length; i++)
            {
                rewardLabels[i].Clear();
            }
            int index = 0;
            foreach (var item in rewards)
            {
                // Distinct reward ids fill the labels from index 0 in dictionary enumeration
                // order.
                rewardLabels[index].Show(item);
                index++;
            }
            if (specialReward > 0)
            {
                // The special reward always uses label 3, replacing any regular reward shown
                // there.
                rewardLabels[3].Show(exploringlyConfig.special.id, specialReward);
            }
        }

        public override void Close()
        {
            base.Close();
            var exploringlyConfig = DefDatabase<MapConfig>.GetNamed(exploringly.map);
            // Bubbles are created after base.Close, one per unit of each tallied reward and then
            // one per special unit.
            foreach (var item in rewards)
            {
                for (int i = 0; i < item.Value; i++)
                {
                    TransientSingleton<BubbleManager>.CurrentInstance.Creat(DefDatabase<ActorConfig>.GetNamed(item.Key));
                }
            }
            for (int i = 0; i < specialReward; i++)
            {
                TransientSingleton<BubbleManager>.CurrentInstance.Creat(DefDatabase<ActorConfig>.GetNamed(exploringlyConfig.special.id));
            }
        }
    }
}
