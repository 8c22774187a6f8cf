/*
 * Shows and acts on an unlock requirement. Each frame it compares a current value, either the
 * animal point total or the basement building's level, with lv and updates the label text, colours
 * and marker objects. Click either explains the shortfall through PointDialogBoxPanel or runs
 * Unlock. Unlock starts construction for building labels, or else plays the reveal and tells the
 * current map manager. TryUnlock lets a caller supply the value instead.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.UI;

namespace Valvara
{
    public class ThingCom_UnlockLabel : ThingCom
    {
        public Color[] texColors;

        public Color[] colors;

        public TMP_Text valueLabel;

        public int lv;

        public UnlockType unlockType;

        public GameObject[] unlockLabels;

        private GameObject bubbleLabel;
        public bool building;

        private void Awake()
        {
            // Expects a child named ui_button_sure, which is shown only while the requirement is
            // met.
            this.bubbleLabel = base.transform.Find("ui_button_sure").gameObject;
        }

        // Update is called once per frame
        void Update()
        {

            // Nothing updates until an AnimalManager exists, even for BuildingLv. A missing
            // basement or any other unlock type leaves point at 0.
            if (TransientSingleton<AnimalManager>.CurrentInstance != null)
            {
                int point = 0;
                if (unlockType == UnlockType.AnimalPoint)
                {
                    point = TransientSingleton<AnimalManager>.CurrentInstance.Point;

                }
                else if (unlockType == UnlockType.BuildingLv)
                {
                    StaticBuilding basement = TransientSingleton<BuildingManager>.CurrentInstance.Find("basement");
                    if (basement != null)
                    {
                        point = basement.level;
                    }
                }
                // With point 3 and lv 5, the label reads 3/5 in texColors[0] and colors[0], the
                // bubble is hidden and unlockLabels[1] is shown. From point 5 on, index 1 colours,
                // the bubble and unlockLabels[0] are used. Each of these arrays needs at least two
                // entries.
                this.valueLabel.text = point.ToString() + "/" + this.lv.ToString();
                this.valueLabel.color = ((point < this.lv) ? this.texColors[0] : this.texColors[1]);
                this.valueLabel.outlineColor = ((point < this.lv) ? this.colors[0] : this.colors[1]);
                this.bubbleLabel.SetActive(point >= this.lv);

                if (point >= this.lv)
                {
                    unlockLabels[0].SetActive(true);
                    unlockLabels[1].SetActive(false);
                }
                else
                {
                    unlockLabels[0].SetActive(false);
                    unlockLabels[1].SetActive(true);
                }
            }
        }





        public void Click()
        {
            // Repeats the check from Update rather than trusting the label. A click while short
            // opens the dialog with the type and lv, then stops. Types with no case here unlock
            // without any check.
            switch (unlockType)
            {
                case UnlockType.AnimalPoint:
                    {
                        int point = TransientSingleton<AnimalManager>.CurrentInstance.Point;
                        if (point < lv)
                        {
                            Singleton<UIManager>.Instance.GetPanel<PointDialogBoxPanel>().Show(unlockType, lv);
                            return;
                        }
                        break;
                    }
                case UnlockType.BuildingLv:
                    {
                        StaticBuilding basement = TransientSingleton<BuildingManager>.CurrentInstance.Find("basement");
                        // A missing basement counts as unmet here.
                        if (basement == null || basement.level < lv)
                        {
                            Singleton<UIManager>.Instance.GetPanel<PointDialogBoxPanel>().Show(unlockType, lv);
                            return;
                        }
                        break;
                    }
            }

            Unlock();
        }

        /// <summary>
        /// 尝试解锁
        /// </summary>
        public bool TryUnlock(int point)
        {
            // Uses the point passed in rather than reading a manager, and goes straight to
            // UnlockBuilding, so the building flag and the map's Unlock(unlockType) play no part.
            if (point >= lv)
            {
                UnlockBuilding();
                return true;
            }
            else
            {
                return false;
            }
        }

        private void Unlock()
        {
            // Building labels hand off to the actor's Construction and skip both the reveal and
            // the map unlock.
            if (building)
            {
                ((StaticBuilding)actor).Construction();
                return;
            }
            // Deactivating stops this label's Update, but the rest of this method still runs.
            gameObject.SetActive(false);
            transform.parent.GetComponent<Animator>().Play("Hide");

            // The true argument includes inactive descendants, so smoke objects that start hidden
            // are found and shown. The search covers the parent itself and everything under it,
            // this label included.
            foreach (var child in transform.parent.GetComponentsInChildren<Transform>(true))
            {
                if (child.name.StartsWith("ui_Volcano_"))
                {
                    child.GetComponent<Animator>().Play("Volcano");
                }

                if (child.name.Equals("smoke"))
                {
                    child.gameObject.SetActive(true);
                }
            }




            // Reports the met unlock type to the current map manager after the visuals have
            // started.
            TransientSingleton<GlobalMapManager>.CurrentInstance.CurMapManager.Unlock(unlockType);
        }

        /// <summary>
        /// Plays the same reveal as Unlock, but ignores the building flag and calls UnlockBuilding
        /// on the map manager without a type.
        /// </summary>
        private void UnlockBuilding()
        {
            gameObject.SetActive(false);
            transform.parent.GetComponent<Animator>().Play("Hide");

            foreach (var child in transform.parent.GetComponentsInChildren<Transform>(true))
            {
                if (child.name.StartsWith("ui_Volcano_"))
                {
                    child.GetComponent<Animator>().Play("Volcano");
                }

                if (child.name.Equals("smoke"))
                {
                    child.gameObject.SetActive(true);
                }
            }
            TransientSingleton<GlobalMapManager>.CurrentInstance.CurMapManager.UnlockBuilding();
        }
    }
}
