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
            foreach (SpriteRenderer temp in go.GetComponentsInChildren<SpriteRenderer>())
            {
                if (temp.gameObject.name.Equals("Shadow") && !shadow)
                {
                    GameObject.Destroy(temp.gameObject);
                    continue;
                }
                if (temp.GetComponent<SpriteSkin>() != null)
                {
                    UnityEngine.Object.Destroy(temp.GetComponent<SpriteSkin>());
                }
                GameObject.Destroy(temp);
                temp.gameObject.layer = LayerMask.NameToLayer("UI");
                temp.gameObject.AddComponent<Image>().sprite = temp.sprite;
            }
        }
    }
}
