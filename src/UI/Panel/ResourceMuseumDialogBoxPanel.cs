/*
 * Yes/No dialog for an actor. Show stores the id and callback before base.Show, and Refresh looks
 * up the id's ActorConfig for its icon and name.
 */
using System;
using TMPro;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class ResourceMuseumDialogBoxPanel : UIPanel
    {
        public Image iconLabel;

        public TMP_Text nameLabel;

        private string id;

        private Action callBack;

        public void Show(string id, Action callBack)
        {
            this.id = id;
            this.callBack = callBack;
            base.Show();
        }

        protected override void Refresh()
        {
            var actorConfig = DefDatabase<ActorConfig>.GetNamed(id);
            iconLabel.sprite = actorConfig.Icon;
            nameLabel.text = actorConfig.Name;
        }

        public void Yes()
        {
            // Closes first, so the dialog is already hidden when the callback runs.
            Close();
            callBack();
        }

        public void No()
        {
            Close();
        }
    }
}
