/*
 * Marks a UI element as a target of the direction flow. Its highlight Image is hidden at start,
 * Frame returns the object to highlight, and Click advances DirectionPanel with this label's key
 * when a DirectionManager exists. With dynamicKey, the key is built from the object's name in
 * Start.
 */
namespace Valvara.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using Valvara.Manager;

    public class DirectionLabel : MonoBehaviour
    {
        public GameObject frame;
        public bool dynamicKey;
        public string key;

        private void Awake()
        {
            // Without a frame, this object's own Image is hidden, matching Frame returning this
            // object.
            if (this.frame == null)
            {
                base.GetComponent<Image>().enabled = false;
            }
            else
            {
                this.frame.GetComponent<Image>().enabled = false;
            }
        }

        public void Click()
        {
            if (TransientSingleton<DirectionManager>.CurrentInstance != null)
            {
                Manager.Singleton<Manager.UIManager>.Instance.GetPanel<DirectionPanel>().Next(this.key);
            }
        }

        public GameObject Frame
        {
            get
            {
                if (this.frame == null)
                {
                    return base.gameObject;
                }
                return this.frame;
            }
        }

        private void Start()
        {
            if (this.dynamicKey)
            {
                // An object named "Shop" gets the key "Dir_Shop". The UI manager's refresh request
                // follows because the key only changes here.
                this.key = "Dir_" + base.gameObject.name;
                Manager.Singleton<Manager.UIManager>.Instance.RefreshDirRequest();
            }
        }
    }
}
