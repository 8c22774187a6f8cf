/*
 * Shows one mergeable config with a model preview and a merge button, and carries out the merge.
 * Show counts up to five matching entries in AnimalCombinePanel.models, and the button appears for
 * three or more, limited by tree level for animals. Combine consumes 3 or 5 of those entries,
 * removing scene models or shelf items. It spawns 1 or 2 results of the config's combine target,
 * then asks the panel to refresh after a short delay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using Valvara.Util;
using Valvara.Manager;

namespace Valvara.UI
{
    /// <summary>
    /// 单个合成
    /// </summary>
    public class AnimalCombineLabel : UILabel
    {
        public Transform animalAnchor;
        public GameObject combineLabel;
        public TMP_Text combineCountLabel;

        /// <summary>
        /// models and combineCount are set in Show and read by Combine, so Combine relies on Show
        /// having run for the current entry.
        /// </summary>
        private AnimalCombine animal;
        private List<AnimalCombine> models;
        private int combineCount;
        public void Show(AnimalCombine animal)
        {
            this.animal = animal;
            this.combineLabel.SetActive(false);

            if (this.animalAnchor.childCount > 0)
            {
                Destroy(this.animalAnchor.GetChild(0).gameObject);
            }
            //显示模型
            var animalmodel = GameObject.Instantiate(((ModelConfig)this.animal.config).Model, this.animalAnchor);
            animalmodel.transform.localScale = Vector2.one * 150f;
            // Models of ActorConfig entries are shifted 30 units down; all others are raised by
            // one unit.
            animalmodel.transform.localPosition = (animal.config is ActorConfig) ? Vector3.up * -30.0f : Vector3.up;
            animalmodel.SpriteRenderer2Image();
            if (animalmodel.transform.Find("Area") != null)
            {
                animalmodel.transform.Find("Area").gameObject.SetActive(false);
            }
            //筛选
            this.models = Manager.Singleton<UIManager>.Instance.GetPanel<AnimalCombinePanel>().models.Where(x => x.config == this.animal.config).Take(5).ToList();
            //数量
            this.combineCount = this.models.Count();
            //按钮显示
            if (this.combineCount > 4)
            {
                if (this.animal.config is AnimalConfig)
                {
                    //树等级的影响
                    if (((AnimalConfig)this.animal.config).level < Manager.TransientSingleton<BuildingManager>.CurrentInstance.TreeLV)
                    {
                        this.combineLabel.SetActive(true);
                    }
                }
                else
                {
                    this.combineLabel.SetActive(true);
                }
                this.combineCountLabel.text = Manager.StringList.Get("Merge5");
            }
            else if (this.combineCount > 2)
            {
                if (this.animal.config is AnimalConfig)
                {
                    //树等级的影响
                    if (((AnimalConfig)this.animal.config).level < Manager.TransientSingleton<BuildingManager>.CurrentInstance.TreeLV)
                    {
                        this.combineLabel.SetActive(true);
                    }
                }
                else
                {
                    this.combineLabel.SetActive(true);
                }
                this.combineCountLabel.text = Manager.StringList.Get("Merge3");
            }
        }
        /// <summary>
        /// 合成
        /// </summary>
        public void Combine()
        {
            Manager.Singleton<AudioManager>.Instance.Play(Manager.Singleton<MusicManager>.Instance.GetSound("hecheng"));
            int count_3 = 0;
            int type = 1;
            if (this.combineCount > 4)
            {
                // With five entries, 5 / 5 = 1 batch is doubled to 2 results and needCount is 5 *
                // 2 / 2 = 5; with three or four, there is 1 result and needCount is 3 * 1 = 3;
                // below three, both stay 0 and nothing is consumed or created.
                count_3 = this.combineCount / 5;
                type = 2;

                count_3 *= 2;
            }
            else if (this.combineCount > 2)
            {
                count_3 = this.combineCount / 3;
            }
            int needCount = 0;
            if (type == 1)
            {
                needCount = 3 * count_3;
            }
            else
            {
                needCount = 5 * count_3 / 2;
            }
            for (int i = 0; i < needCount; i++)
            {
                // Entries with a scene model are destroyed through it; entries without one stand
                // for shelf items and are removed from ShelvesManager by config.
                if (this.models[i].model != null)
                {
                    this.models[i].model.Destory();
                }
                else
                {
                    //货架里的东西
                    Manager.TransientSingleton<ShelvesManager>.CurrentInstance.Remove(this.models[i].config);
                }
            }

            if (this.animal.config is ActorConfig)
            {
                for (int i = 0; i < count_3; i++)
                {
                    // For an ActorConfig, results are created only when its combine name starts
                    // with "animal", and that name is looked up as an AnimalConfig.
                    if (((ActorConfig)this.animal.config).combine.StartsWith("animal"))
                    {
                        // Each result spawns at the fixed map position (6.5, 8.5) and gets a light
                        // particle placed at its model's origin.
                        var animalActor = Manager.TransientSingleton<AnimalManager>.CurrentInstance.CreatAnimal(Manager.DefDatabase<AnimalConfig>.GetNamed(((ActorConfig)this.animal.config).combine), new Vector2(6.5f,8.5f));
                        //特效
                        GameObject lights = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/light");
                        lights.transform.SetParent(animalActor.model.transform);
                        lights.transform.localPosition = Vector3.zero;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count_3; i++)
                {
                    var animalActor = Manager.TransientSingleton<AnimalManager>.CurrentInstance.CreatAnimal(Manager.DefDatabase<AnimalConfig>.GetNamed(((AnimalConfig)this.animal.config).combine), new Vector2(6.5f, 8.5f));
                    //特效
                    GameObject lights = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/light");
                    lights.transform.SetParent(animalActor.model.transform);
                    lights.transform.localPosition = Vector3.zero;
                }
            }
            // The panel refresh is scheduled with MonoBehaviour.Invoke after 0.01 seconds rather
            // than called directly.
            this.Invoke(nameof(Later), 0.01f);

        }
        private void Later()
        {
            Manager.Singleton<UIManager>.Instance.GetPanel<AnimalCombinePanel>().NeedRefresh();
         }
    }
}
