/*
 * Base for world-space HUD bars. Awake stores the slider's authored size as the full size.
 * Subclasses set the width between min and def.x and keep the height at def.y.
 */
using TMPro;
using UnityEngine;

namespace Valvara.UI3D
{
    public abstract class HUDLabel3D : MonoBehaviour
    {
        public SpriteRenderer slider;
        public TMP_Text timeLabel;
        protected Vector2 def;
        public float min;
        public abstract void Show(Model model);
        private void Awake()
        {
            this.def = this.slider.size;
        }
    }
}
