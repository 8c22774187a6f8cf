using Valvara.Manager;

namespace Valvara
{
    public class ThingCom_ClickBuilding : ThingCom_Building
    {
        public override void Click()
        {
            if (((StaticBuilding)actor).buildingState == BuildingState.Normal)
            {
                UnityEngine.Animator component = actor.model.transform.Find("Model").GetChild(0).GetComponent<UnityEngine.Animator>();
                if (component != null && (!component.GetCurrentAnimatorStateInfo(0).IsName(actor.config.id) || !(component.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)))
                {
                    component.Play(actor.config.id, 0, 0f);
                }
            }
            base.Click();
        }

        public override void Close()
        {
            UnityEngine.Animator component = actor.model.transform.Find("Model").GetChild(0).GetComponent<UnityEngine.Animator>();
            if (component != null)
            {
                component.Play(actor.config.id + "_close");
            }
        }
    }
}
