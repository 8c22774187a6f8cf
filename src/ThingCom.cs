/*
 * Unity component that links a scene object to its Model; Awake runs the Init hook, and
 * Init(Model) binds the actor.
 */
using UnityEngine;

namespace Valvara
{
    public class ThingCom : MonoBehaviour
    {
        public Model actor;

        private void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
            
        }

        public void Init(Model actor)
        {
            this.actor = actor;
        
        }

    }
}
