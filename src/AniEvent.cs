/*
 * Exposes a parameterless Run method that invokes every listener assigned to onEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Valvara
{
    public class AniEvent : MonoBehaviour
    {
        public UnityEvent onEvent;

        public void Run()
        {
            onEvent.Invoke();
        }
    }
}
