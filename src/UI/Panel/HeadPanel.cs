/*
 * Lets the player pick a portrait. Init adds one toggle label per PortraitConfig to a single
 * ToggleGroup, and Show turns on the toggle at the saved headIndex without firing its event. Sure
 * closes the panel and stores the index of the first toggle that is on.
 */
using Valvara.Manager;
using UnityEngine.UI;
using UnityEngine;

namespace Valvara.UI
{
    public class HeadPanel : UIPanel
    {
        public Transform grid;
        protected override void Init()
        {
            base.Init();
            foreach (var config in DefDatabase<PortraitConfig>.AllDefs)
            {
                HeadLabel label = UIManager.Instance.GetLabel<HeadLabel>(grid);
                label.GetComponent<Toggle>().group = grid.GetComponent<ToggleGroup>();
                label.Show(config);
            }

        }

        public override void Show()
        {
            base.Show();
            // headIndex must be below grid's child count, or GetChild throws.
            grid.GetChild(TransientSingleton<GameDataManager>.CurrentInstance.headIndex).GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        }

        public void Sure()
        {
            Close();
            for (int i = 0; i < grid.childCount; i++)
            {
                if(grid.GetChild(i).GetComponent<Toggle>().isOn)
                {
                    TransientSingleton<GameDataManager>.CurrentInstance.headIndex = i;
                    break;
                }
            }
        }
    }
}
