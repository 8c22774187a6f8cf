/*
 * One slot on a shelf row: it shows an ActorConfig's model as a UI image and passes clicks and
 * presses to its ShelvesLabel along with its own transform. Show rebuilds the model only when the
 * config changes or the anchor is empty, and it plays Actor_Q on the slot that matches the panel's
 * dragIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class ShelvesAnchorLabel : UILabel
    {
        public ShelvesLabel shelvesLabel;
        public Transform anchor;
        ActorConfig actorConfig;

        public void Click()
        {
            shelvesLabel.Click(transform);
        }

        public void MouseDown()
        {
            shelvesLabel.MouseDown(transform);

            // Pressing removes the displayed model from the anchor.
            if (anchor.childCount > 0)
            {
                Destroy(anchor.GetChild(0).gameObject);
            }
        }

        public void Show(ActorConfig actorConfig)
        {
            // If the config is unchanged and a model is already present, there is nothing to redo,
            // and that includes the drag check below.
            if (this.actorConfig == actorConfig)
            {
                if (anchor.childCount > 0)
                {
                    return;
                }
            }
            else
            {
                this.actorConfig = actorConfig;
                if (anchor.childCount > 0)
                {
                    Destroy(anchor.GetChild(0).gameObject);
                }
            }

            if (actorConfig != null)
            {
                GameObject actorModel = Instantiate(actorConfig.Model, anchor);
                actorModel.transform.localScale = Vector2.one * 300;
                UIUtil.SpriteRenderer2Image(actorModel);
                actorModel.transform.Find("Area").gameObject.SetActive(false);
            }

            // The slot index is the row index times five plus the slot, e.g. row 2, slot 3 gives
            // 13, which matches the numbering ShelvesLabel sends to ShelvesPanel.
            if ((transform.parent.parent.GetSiblingIndex() * 5 + transform.GetSiblingIndex()) == Singleton<UIManager>.Instance.GetPanel<ShelvesPanel>().dragIndex)
            {
                anchor.GetComponent<Animator>().Play("Actor_Q");
            }
        }
    }
}
