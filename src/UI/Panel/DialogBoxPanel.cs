/*
 * A reusable modal dialog that shows either a one-button notice or a one- or two-button question,
 * and runs the callback of whichever button is pressed. Each Show overload resets the title, body
 * text, second info line, button labels and optional toggle, stores the callbacks, and then opens
 * the panel through the base Show. Button0 and Button1 close the panel before running their stored
 * action. An optional toggle can be added with ShowToggle after a Show call, and ToggleAction
 * passes its current state to a callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Valvara.UI
{
    public class DialogBoxPanel : UIPanel
    {
        /// <summary>
        /// Localized "Warning" string cached in Init; used as the title whenever a caller gives no
        /// title of its own.
        /// </summary>
        private string defTitle;

        public TMP_Text title;

        public TMP_Text info;

        public TMP_Text info2;

        public GameObject button1;

        public TMP_Text button0Text;

        public TMP_Text button1Text;

        public Toggle toggle;

        private Action action0;

        private Action action1;

        private Action<bool> toggleAction;

        protected override void Init()
        {
            // Looked up once here, so every later Show reuses the cached text instead of looking
            // it up again.
            defTitle = Manager.StringList.Get("Warning");
        }
        /// <summary>
        /// 显示消息关闭
        /// </summary>
        public void Show(string info, string text0, Action action0 = null)
        {
            if (toggle != null)
            {
                toggle.gameObject.SetActive(false);
            }
            // The one-button form always uses the default title, and its text arguments are passed
            // through the string list as keys.
            title.text = defTitle;
            this.info.text = Manager.StringList.Get(info);
            info2.gameObject.SetActive(false);
            button0Text.text = Manager.StringList.Get(text0);
            // Only button 0 is shown, so action1 is never triggered from this overload.
            button1.SetActive(false);
            this.action0 = action0;

            Show();
        }

        public void Show(string title, string info, string info2, string text0, Action action0, string text1, Action action1 = null)
        {
            // The six-argument overload hides info2, so it has to run first; info2 is switched on
            // and filled only after it returns.
            Show(title, info, text0, action0, text1, action1);
            this.info2.gameObject.SetActive(true);
            this.info2.text = Manager.StringList.Get(info2);
        }


        /// <summary>
        /// 显示询问
        /// </summary>
        /// <param name="title">为空则默认为警告</param>
        public void Show(string title, string info, string text0, Action action0, string text1, Action action1 = null)
        {
            if (this.toggle != null)
            {
                this.toggle.gameObject.SetActive(false);
            }
            // A null or empty title falls back to the cached warning title; any other value is
            // looked up in the string list as a key.
            if (string.IsNullOrEmpty(title))
            {
                this.title.text = defTitle;
            }
            else
            {
                this.title.text = Manager.StringList.Get(title);
            }
            this.info.text = Manager.StringList.Get(info);
            this.info2.gameObject.SetActive(false);
            button0Text.text = Manager.StringList.Get(text0);
            this.action0 = action0;
            this.action1 = action1;
            // An empty or null text1 hides the second button, which turns the question into a
            // one-button dialog while action1 is still stored.
            if (string.IsNullOrEmpty(text1))
            {
                button1.SetActive(false);
            }
            else
            {
                button1.SetActive(true);
                button1Text.text = Manager.StringList.Get(text1);
            }

            Show();
        }
        /// <summary>
        /// 按下按钮0
        /// </summary>
        public void Button0()
        {
            // The action is cleared before it is invoked, so a callback that opens this dialog
            // again with a new action0 keeps that new action.
            Close();
            if (action0 != null)
            {
                var act = action0;
                action0 = null;
                act.Invoke();
            }
        }

        /// <summary>
        /// Must be called after Show, because every Show overload hides the toggle again.
        /// </summary>
        public void ShowToggle(Action<bool> toggleAction)
        {
            this.toggleAction = toggleAction;
            toggle.gameObject.SetActive(true);
        }

        public void ToggleAction()
        {
            // Sends the toggle's current isOn value to the callback registered by ShowToggle.
            toggleAction.Invoke(toggle.isOn);
        }
        /// <summary>
        /// 按下按钮1,注意action1有可能为空
        /// </summary>
        public void Button1()
        {
            // Follows the same close-clear-invoke order as Button0, so a callback can safely show
            // a new dialog.
            Close();
            if (action1 != null)
            {
                var act = action1;
                action1 = null;
                act.Invoke();
            }
        }
    }
}
