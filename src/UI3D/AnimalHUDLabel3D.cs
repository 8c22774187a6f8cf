/*
 * Draws a production progress bar for one worker. The Model overload does nothing.
 */
using TMPro;
using UnityEngine;
using Valvara.AI;
using Valvara.Manager;
using Valvara.UI;

namespace Valvara.UI3D
{
    public class AnimalHUDLabel3D : HUDLabel3D
    {
        public override void Show(Model model)
        {
        }
        public void Show(AIPart_Production aIPart_Production)
        {
            Actor actor = aIPart_Production.building;
            // The worker's slot among the building's users selects its work value, which is
            // divided by production.count times 10. With count 3 and work 15, the bar sits halfway
            // from min to full width, and Mathf.Lerp stops it at full.
            this.slider.size = new Vector2(Mathf.Lerp(min, def.x, (float)actor.actorProduction.work[actor.users.GetIndex(aIPart_Production.actor)] / (actor.GetConfig<ActorConfig>().production.count*10)), def.y);
        }

    }
}
