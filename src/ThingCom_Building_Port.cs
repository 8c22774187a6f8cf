/*
 * Port building component: on Init it plays portship_idle_out for every trade port in the Seed
 * state.
 */
using Valvara.Manager;

namespace Valvara
{
    public class ThingCom_Building_Port : ThingCom_Building
    {
        public UnityEngine.Animator[] animators;

        protected override void Init()
        {
            if (TransientSingleton<TardePortManager>.CurrentInstance != null && TransientSingleton<TardePortManager>.CurrentInstance.tardePorts != null)
            {
                foreach (TardePort tardePort in TransientSingleton<TardePortManager>.CurrentInstance.tardePorts)
                {
                    if (tardePort.state == TardePortState.Seed)
                    {
                        // Each port's index picks its animator, so animators needs an entry for
                        // every such index. Base Init is not called, so effect is not hidden here.
                        animators[tardePort.index].Play("portship_idle_out");
                    }
                }
            }
        }
    }
}
