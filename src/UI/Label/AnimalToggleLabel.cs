/*
 * Shows an animal's model as a UI icon and reports the animal through a callback when the toggle
 * passed to Click is on. Show replaces the previous icon model under iconAnchor before
 * instantiating the animal config's Model there.
 */
namespace Valvara.UI
{
    using System;
    using UnityEngine;
    using Valvara.Util;

    public class AnimalToggleLabel : UILabel
    {
        public Transform iconAnchor;
        private Animal animal;
        private Action<Animal> callBack;

        public void Click(UnityEngine.UI.Toggle toggle)
        {
            if (toggle.isOn)
            {
                this.callBack(this.animal);
            }
        }

        public void Show(Animal animal, Action<Animal> callBack)
        {
            this.animal = animal;
            this.callBack = callBack;
            if (this.iconAnchor.childCount > 0)
            {
                // Only the first child is removed, so the anchor is meant to hold a single icon.
                // Unity destroys it at the end of the frame, so the old child still exists while
                // the new one is added.
                UnityEngine.Object.Destroy(this.iconAnchor.GetChild(0).gameObject);
            }
            GameObject go = UnityEngine.Object.Instantiate<GameObject>(animal.GetConfig<AnimalConfig>().Model, this.iconAnchor);
            // The Vector2 becomes a Vector3 with z 0, so the scale is (150, 150, 0).
            go.transform.localScale = Vector2.one * 150f;
            UIUtil.SpriteRenderer2Image(go, false);
        }
    }
}
