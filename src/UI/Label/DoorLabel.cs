/*
 * Shows one museum door. It uses the museum config's icon, but switches to the iconPath2 image
 * when MuseumManager lacks any id in donate. Clicking closes MuseumPanel and opens MuseumPanel2 at
 * this door's index.
 */
namespace Valvara.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using Valvara.Manager;
    using Valvara.Util;

    public class DoorLabel : UILabel
    {
        public Image iconLabel;
        private MuseumConfig museumConfig;
        private int index;

        public void Click()
        {
            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<MuseumPanel>().Close();
            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<MuseumPanel2>().Show(this.index);
        }

        public void Show(MuseumConfig museumConfig, int index)
        {
            this.museumConfig = museumConfig;
            this.index = index;
            this.iconLabel.sprite = museumConfig.Icon;
            // Stops at the first missing donation; the normal icon stays only when every id is
            // held or donate is empty.
            foreach (string id in museumConfig.donate)
            {
                if (!TransientSingleton<MuseumManager>.CurrentInstance.Have(id))
                {
                    this.iconLabel.sprite = ResourceUtil.TryLoad<Sprite>(museumConfig.iconPath2);
                    return;
                }
            }
        }
    }
}
