/*
 * Rebuilds a sprite-rendered object as UI. The BoxCollider on the root is removed, and each active
 * SpriteRenderer below it becomes an Image with the same sprite on the UI layer, after any
 * SpriteSkin is removed. Children named Shadow are deleted unless shadow is true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D.Animation;

namespace Valvara.Util
{

    public static class UIUtil
    {

        public static void SpriteRenderer2Image(this GameObject go, bool shadow = false)
        {
            GameObject.Destroy(go.GetComponent<BoxCollider>());
            foreach (SpriteRenderer spriteRenderer in go.GetComponentsInChildren<SpriteRenderer>())
            {
                if (spriteRenderer.gameObject.name.Equals("Shadow") && !shadow)
                {
                    GameObject.Destroy(spriteRenderer.gameObject);
                    continue;
                }
                if (spriteRenderer.GetComponent<SpriteSkin>() != null)
                {
                    UnityEngine.Object.Destroy(spriteRenderer.GetComponent<SpriteSkin>());
                }
                // Destroy takes effect only at the end of the frame, so the renderer's sprite can
                // still be read on the following lines.
                GameObject.Destroy(spriteRenderer);
                spriteRenderer.gameObject.layer = LayerMask.NameToLayer("UI");
                spriteRenderer.gameObject.AddComponent<Image>().sprite = spriteRenderer.sprite;
            }
        }
    }
}
