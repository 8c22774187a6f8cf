/*
 * Shows one hint together with a list of every hint seen so far. Show(id) records the id with
 * HintManager, opens the panel and loads that hint's text and icon. Refresh lists each recorded
 * hint as a toggle whose click calls Show(id) again, with the current hint switched on. Closing
 * plays an animation and hides the panel only one second later.
 */
using UnityEngine;
using TMPro;
using System;
using Valvara.Manager;
using UnityEngine.UI;
using Valvara.Util;

namespace Valvara.UI
{
    public class HintPanel : UIPanel
    {
        public Transform grid;
        public TMP_Text textLabel;
        public Image iconLabel;
        private string id;

        public void Show(string id)
        {
			root.GetComponent<Animator>().Play("Hint_Idle");
            this.id = id;
            HintManager.CurrentInstance.AddKey(id);
            Show();
            HintConfig config = DefDatabase<HintConfig>.GetNamed(id, true);
            textLabel.text = StringList.Get(config.txt);
            iconLabel.sprite = ResourceUtil.Load<Sprite>(config.iconPath2);
        }


        protected override void Refresh()
        {
			for (int i = 0; i < grid.childCount; i++)
			{
				grid.GetChild(i).gameObject.SetActive(false);
			}
			foreach (var config in DefDatabase<HintConfig>.AllDefs)
			{
                if(HintManager.CurrentInstance.HaveKey(config.id))
                {
					AnimalTypeLabel2 label = UIManager.Instance.GetLabel<AnimalTypeLabel2>(grid);
					label.GetComponent<Toggle>().group = grid.GetComponent<ToggleGroup>();
					label.Show(config.id, Show, config.Icon);
					label.ShowHave(false);
                    if(config.id.Equals(id))
                    {
						label.GetComponent<Toggle>().SetIsOnWithoutNotify(true);
					}
				}
			}
		}

		public override void Show()
		{
			// Cancelling the pending LaterClose keeps a Show that comes during the close animation
			// from being hidden a second later.
			CancelInvoke("LaterClose");
			base.Show();
		}

		public override void Close()
		{
			root.GetComponent<Animator>().Play("Hint_Close");
            Invoke("LaterClose", 1);
		}
        void LaterClose()
        {
            base.Close();
        }



    }
}
