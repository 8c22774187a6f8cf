/*
 * Base for UI parts. Awake runs the virtual Init once, and Show and Close only switch the
 * GameObject's active state. Subclasses can override Init for setup and Close for extra teardown.
 */
using UnityEngine;

namespace Valvara.UI
{
    public class PartUI : MonoBehaviour
    {
        private void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
