/*
 * Shows one museum entry for an actor config id and lets the player donate a matching actor. Show
 * fills in the icon and name, then enables the button only when an existing actor with that id has
 * NeedSun false. Click opens a confirmation dialog, and its Yes callback moves the actor from
 * ActorManager into MuseumManager.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class MuseumSubmitLabel : UILabel
    {
        public Image iconLabel;
        public TMP_Text nameLabel;
        public Button button;
        public GameObject haveLabel;
        private string id;

        public void Show(string id)
        {
            this.id = id;
            var config = DefDatabase<ActorConfig>.GetNamed(id);
            iconLabel.sprite = config.Icon;
            nameLabel.text = config.Name;
            button.interactable = TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => !x.NeedSun && x.config.id.Equals(id)).FirstOrDefault() != null;

            // Once the museum has the id, the button is hidden and haveLabel is shown, whatever
            // interactable value was set above.
            bool have = TransientSingleton<MuseumManager>.CurrentInstance.Have(id);
            button.gameObject.SetActive(!have);
            haveLabel.SetActive(have);
        }

        public void Click()
        {
            Singleton<UIManager>.Instance.GetPanel<ResourceMuseumDialogBoxPanel>().Show(id, Yes);
        }

        private void Yes()
        {
            button.gameObject.SetActive(false);
            haveLabel.SetActive(true);

            TransientSingleton<ActorManager>.CurrentInstance.Remove(id);
            TransientSingleton<MuseumManager>.CurrentInstance.Add(id);
        }
    }
}
