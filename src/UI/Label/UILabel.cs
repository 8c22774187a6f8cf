/*
 * Base for UI labels: Awake runs the Init hook once and Update calls UpdateRefresh every frame,
 * and both stay empty until a subclass overrides them.
 */
using UnityEngine;

namespace Valvara.UI
{
    public class UILabel : MonoBehaviour
    {
        void Awake()
        {
            Init();
        }

        public virtual void Init()
        {

        }
        void Update()
        {
            UpdateRefresh();
        }

        protected virtual void UpdateRefresh()
        {
        }
    }
}
