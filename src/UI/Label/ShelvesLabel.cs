/*
 * One shelf row of five slots. When unlocked, it asks ShelvesManager for the row's actors and
 * hands each one to a ShelvesAnchorLabel child; when locked, it shows decorative random sprites.
 * Slot events become a global index, row times five plus slot, for ShelvesPanel. Unlock and
 * SureUnlock pay diamonds to open the next row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class ShelvesLabel : UILabel
    {
        public Sprite[] sprites;
        public GameObject unlockLabel;
        public GameObject lockLabel;
        public GameObject lockItemLabel;

        List<ActorConfig> actors;

        /// <summary>
        /// The cost is captured in Unlock, so SureUnlock charges the same figure the dialog showed.
        /// </summary>
        int money;

        public override void Init()
        {
            // The loop starts at 1, so the first child keeps its own sprite.
            for (int i = 1; i < lockLabel.transform.childCount; i++)
            {
                lockLabel.transform.GetChild(i).GetComponent<Image>().sprite = sprites.RandomElement();
                lockLabel.transform.GetChild(i).GetComponent<Image>().SetNativeSize();
            }
        }

        public void Show(bool unlock, bool showLockLabel)
        {
            unlockLabel.SetActive(unlock);
            lockLabel.SetActive(!unlock);
            if (unlock)
            {
                // This passes the row's first slot index, e.g. row 3 gives 15. unlockLabel needs
                // at least as many children as the returned list has entries, and slots past that
                // count are not updated.
                actors = TransientSingleton<ShelvesManager>.CurrentInstance.Take(5 * transform.GetSiblingIndex());
                for (int i = 0; i < actors.Count; i++)
                {
                    unlockLabel.transform.GetChild(i).GetComponent<ShelvesAnchorLabel>().Show(actors[i]);
                }
                return;
            }

            lockItemLabel.SetActive(showLockLabel);
            lockLabel.transform.GetChild(1).gameObject.SetActive(!showLockLabel);
        }

        public void Click(Transform anchor)
        {
            Singleton<UIManager>.Instance.GetPanel<ShelvesPanel>().Select(anchor.GetSiblingIndex() + transform.GetSiblingIndex() * 5);
        }

        public void MouseDown(Transform label)
        {
            Singleton<UIManager>.Instance.GetPanel<ShelvesPanel>().MouseDown(label.GetSiblingIndex() + transform.GetSiblingIndex() * 5);
        }

        public void Unlock()
        {
            // The price is read from the ballhouse building config's unlockDiamond array at index
            // MaxLine.
            money = TransientSingleton<BuildingManager>.CurrentInstance.Find("ballhouse").GetConfig<StaticBuildingConfig>().unlockDiamond[TransientSingleton<ShelvesManager>.CurrentInstance.MaxLine];
            Singleton<UIManager>.Instance.GetPanel<DialogBoxPanel>().Show(string.Empty, StringList.Get("Cost Animal spirit") + money.ToString(), "Yes", SureUnlock, "No");
        }

        public void SureUnlock()
        {
            // A balance equal to the cost is enough; only a cost larger than the balance is
            // refused.
            if (money > TransientSingleton<GameDataManager>.CurrentInstance.diamond)
            {
                Singleton<UIManager>.Instance.GetPanel<DialogBoxPanel>().Show("NoMoney", "OK");
                return;
            }
            TransientSingleton<GameDataManager>.CurrentInstance.AddDiamond(-money);
            TransientSingleton<ShelvesManager>.CurrentInstance.AddUnlock();
            Singleton<UIManager>.Instance.GetPanel<ShelvesPanel>().NeedRefresh();
        }
    }
}
