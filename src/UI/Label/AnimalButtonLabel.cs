/*
 * A button for one animal in a selection list. Show stores the animal and an optional callback,
 * writes the animal's bag and point values, and puts a scaled copy of its model under the icon
 * anchor. Click hands the stored animal back to that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    /// <summary>
    /// 选择界面下动物
    /// </summary>
    public class AnimalButtonLabel : UILabel
    {

        public Transform iconAnchor;
        public TMP_Text bagLabel;
        public TMP_Text pointLabel;
        public GameObject selectLabel;

        private Animal animal;
        private Action<Animal> callBack;

        public override void Init()
        {
            base.Init();
            this.selectLabel.SetActive(false);
        }

        public void Show(Animal animal, Action<Animal> callBack=null)
        {
            this.animal = animal;
            this.callBack = callBack;

            this.bagLabel.text = animal.GetConfig<AnimalConfig>().bag.ToString();
            this.pointLabel.text = animal.GetConfig<AnimalConfig>().point.ToString();

            // Only the first child is removed, so the anchor is expected to hold at most one model
            // from an earlier Show.
            if (this.iconAnchor.childCount > 0)
            {
                GameObject.Destroy(this.iconAnchor.GetChild(0).gameObject);
            }
            //显示模型
            var animalmodel = GameObject.Instantiate(animal.GetConfig<AnimalConfig>().Model, this.iconAnchor);
            animalmodel.transform.localScale = Vector2.one * 120f;
            animalmodel.SpriteRenderer2Image(false);

        }

        public void Click()
        {
            this.callBack.Invoke(this.animal);
        }
    }
}
