/*
 * Shows a loading spinner for two seconds and then runs the callback it was given. The spinner
 * turns in 30-degree steps, and Close hands the callback off only once.
 */
using System;
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    public class LoadPanel : UIPanel
    {
        private Action callBack;
        private float time;

        public Transform rotate;

        public void Show(Action callBack)
        {
            this.callBack = callBack;
            time = 0f;
            base.Show();
            // Schedules Close by name after two seconds, which is what eventually runs the
            // callback.
            Invoke("Close", 2f);
        }

        public void Update()
        {
            time += Time.deltaTime;
            // Keeps time in [0, 1), so the spinner repeats every second.
            time %= 1f;
            // Quantizes to 12 steps a second of 30 degrees each. For example, time 0.26 gives
            // 3.12, which is step 3, or 90 degrees.
            int angle = (int)(time * 12f) * 30;
            rotate.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);
        }

        public override void Close()
        {
            base.Close();
            // The callback is cleared before it is invoked, so a second Close, or one triggered
            // from inside the callback, does not run it again.
            Action action = callBack;
            callBack = null;
            action?.Invoke();
        }
    }
}
