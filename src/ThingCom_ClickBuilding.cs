/*
 * Adds a model animation to building clicks. A normal-state click restarts the animation named
 * after the config id before the base click logic runs, and Close plays the same name with _close
 * appended. Both use the Animator on the first child of the model's Model object.
 */
using Valvara.Manager;

namespace Valvara
{
    public class ThingCom_ClickBuilding : ThingCom_Building
    {
        public override void Click()
        {
            if (((StaticBuilding)actor).buildingState == BuildingState.Normal)
            {
                UnityEngine.Animator animator = actor.model.transform.Find("Model").GetChild(0).GetComponent<UnityEngine.Animator>();
                // The animation restarts unless that state is already playing with normalizedTime
                // below 1, so repeated clicks don't cut a running play short. Once it passes 1, a
                // click replays it from the start.
                if (animator != null && (!animator.GetCurrentAnimatorStateInfo(0).IsName(actor.config.id) || !(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)))
                {
                    animator.Play(actor.config.id, 0, 0f);
                }
            }
            base.Click();
        }

        public override void Close()
        {
            UnityEngine.Animator animator = actor.model.transform.Find("Model").GetChild(0).GetComponent<UnityEngine.Animator>();
            if (animator != null)
            {
                animator.Play(actor.config.id + "_close");
            }
        }
    }
}
