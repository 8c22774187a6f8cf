/*
 * Runs every frame. It shows clickLabel only when a DirectionManager exists, this object has a
 * ThingCom whose actor is flying, and the manager's newClick flag is set; otherwise it hides the
 * label. With no DirectionManager, the label keeps its last state.
 */
namespace Valvara.UI
{
    using UnityEngine;
    using Valvara.Manager;

    public class ClickNewLabel : MonoBehaviour
    {
        public GameObject clickLabel;

        private void Awake()
        {
            if (this.clickLabel != null)
            {
                // Starts hidden, so the label appears only once Update decides.
                this.clickLabel.SetActive(false);
            }
        }

        private void Update()
        {
            if (TransientSingleton<DirectionManager>.CurrentInstance != null)
            {
                if ((this.clickLabel != null) && (base.GetComponent<ThingCom>() != null))
                {
                    // The explicit cast throws InvalidCastException if ThingCom.actor holds
                    // something other than an Actor.
                    Actor actor = (Actor) base.GetComponent<ThingCom>().actor;
                    if (actor.actorState == ActorState.Fly)
                    {
                        this.clickLabel.SetActive(TransientSingleton<DirectionManager>.CurrentInstance.newClick);
                    }
                    else
                    {
                        this.clickLabel.SetActive(false);
                    }
                }
                else if (this.clickLabel != null)
                {
                    this.clickLabel.SetActive(false);
                }
            }
        }
    }
}
