/*
 * Shows the upgraded building's icon, counts down about three seconds in UpdateFrame, then closes
 * and invokes the callback that was given to Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class BuildingLevelUpCompletePanel : UIPanel
    {
        public Image iconLabel;
        Action callBack;
        float time;

        public void Show(StaticBuildingConfig config, Action callBack)
        {
            this.callBack = callBack;
            Show();
            iconLabel.sprite = ResourceUtil.Load<Sprite>(config.iconPath2);
            iconLabel.SetNativeSize();
            // Each frame, UpdateFrame subtracts timeStep from this value while the panel is
            // showing; once it reaches zero or below, Close runs.
            time = 3;
        }
        public override void UpdateFrame(float timeStep)
        {
            if (IsShowing)
            {
                base.UpdateFrame(timeStep);
                if (time > 0)
                {
                    time -= timeStep;
                }
                else
                {
                    Close();
                }
            }
        }

        public override void Close()
        {
            base.Close();
            // The callback runs on every Close, whether triggered by the timer or from elsewhere.
            callBack();
        }
    }
}
