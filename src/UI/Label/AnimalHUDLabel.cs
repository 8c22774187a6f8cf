/*
 * Shows an animal's production progress while its current AI part is production work, and hides
 * the progress grid otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Valvara.Util;
using Valvara.Manager;
using Valvara.AI;

namespace Valvara.UI
{
    /// <summary>
    /// 生产动物的进度条
    /// </summary>
    public class AnimalHUDLabel : HUDLabel
    {

        public GameObject grid;
        protected override void ShowInfo()
        {
            Animal animal = this.model as Animal;

            if (animal.actorAIManager.CurAI != null && animal.actorAIManager.CurAI is AIPart_Production)
            {
                this.grid.SetActive(true);

                if (animal.actorAIManager.CurAI is AIPart_Production)
                {
                    var building = ((AIPart_Production)animal.actorAIManager.CurAI).building;
                    // Progress is this animal's work entry, found by its index among the
                    // building's users, divided by production count times ten; e.g. work 25 with
                    // count 5 gives 25 / 50 = 0.5 and the text "25-50".
                    this.slider.fillAmount = (float)building.actorProduction.work[building.users.GetIndex(this.model)] / ((float)building.GetConfig<ActorConfig>().production.count * 10.0f);
                    this.timeLabel.text = building.actorProduction.work[building.users.GetIndex(this.model)].ToString() + "-" + (building.GetConfig<ActorConfig>().production.count * 10).ToString();
                }
            }
            else
            {
                this.grid.SetActive(false);
            }
        }
    }
}
