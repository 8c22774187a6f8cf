/*
 * Base for labels that follow a point in the world on screen. Each Show overload stores one target
 * and positions the label once. UpdateFrame uses the GameObject if set, then the Model's model
 * transform, then the fixed pos, and after that calls the subclass's ShowInfo. When the Model is
 * marked destory, the label hides itself and skips ShowInfo.
 */
namespace Valvara.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Valvara.Manager;

    public abstract class HUDLabel : UILabel
    {
        public Model model;
        private GameObject modelObj;
        private Vector3 pos;
        public Image slider;
        public TMP_Text timeLabel;

        public void UpdateFrame(float timeStep)
        {
            // The GameObject takes priority over the Model and pos. A destroyed GameObject
            // compares equal to null in Unity, so the label falls back to them.
            if (this.modelObj == null)
            {
                if (this.model == null)
                {
                    // pos is the zero vector until Show(Vector3) sets it.
                    base.GetComponent<RectTransform>().anchoredPosition = Manager.Singleton<Manager.UIManager>.Instance.WorldToUIPoint(this.pos);
                }
                else
                {
                    if (this.model.destory)
                    {
                        base.gameObject.SetActive(false);
                        return;
                    }
                    base.GetComponent<RectTransform>().anchoredPosition = Manager.Singleton<Manager.UIManager>.Instance.WorldToUIPoint(this.model.model.transform.position);
                }
            }
            else
            {
                base.GetComponent<RectTransform>().anchoredPosition = Manager.Singleton<Manager.UIManager>.Instance.WorldToUIPoint(this.modelObj.transform.position);
            }
            this.ShowInfo();
        }

        /// <summary>
        /// The overloads never clear the other targets, so an earlier GameObject still wins over a
        /// later Model.
        /// </summary>
        public virtual void Show(Model model)
        {
            this.model = model;
            this.UpdateFrame(0f);
        }

        public virtual void Show(GameObject modelObj)
        {
            this.modelObj = modelObj;
            this.UpdateFrame(0f);
        }

        public virtual void Show(Vector3 pos)
        {
            this.pos = pos;
            this.UpdateFrame(0f);
        }

        protected abstract void ShowInfo();
    }
}
