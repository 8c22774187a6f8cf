/*
 * Shows one step of a guided sequence described by a DirectionConfig. The step can highlight a
 * control on another panel, can enable or disable input on all other panels, and shows an info
 * text at a configured pivot. Show takes the step's style and optional "Panel.Target" reference,
 * places the highlight frame over that target, and UpdateFrame keeps the frame aligned with it
 * every frame. Next closes the panel and asks DirectionManager for the next step; the keyed
 * overload advances only when the key matches the current step.
 */
using UnityEngine;
using TMPro;
using Valvara.Manager;
using UnityEngine.UI;
using System;

namespace Valvara.UI
{
    public class DirectionPanel : UIPanel
    {
        public RectTransform grid;

        public TMP_Text text;

        public GameObject backGround;

        public GameObject button;

        public GameObject buttonFrame;

        public GameObject circle;

        public GameObject box;

        public GameObject boxOnlyShow;

        /// <summary>
        /// The style object (circle, box or boxOnlyShow) that is currently showing, or null.
        /// UpdateFrame moves only this object's "Area" child.
        /// </summary>
        private GameObject curStyle;

        /// <summary>
        /// The panel that owns the highlighted target. It is set to null when the step has no
        /// style.
        /// </summary>
        private UIPanel dirPanel;

        private DirectionConfig dir;

        /// <summary>
        /// Frame of the DirectionLabel on the target panel; the highlight area follows its position
        /// and size.
        /// </summary>
        private GameObject targetFarme;

        protected override void Init()
        {
            circle.SetActive(false);
            box.SetActive(false);
        }

        public void Show(DirectionConfig dir)
        {
            this.dir = dir;
            Show();

            // All style visuals and cached targets are reset first, so nothing from the previous
            // step carries over into this one.
            circle.SetActive(false);
            box.SetActive(false);
            boxOnlyShow.SetActive(false);
            buttonFrame.SetActive(false);
            curStyle = null;
            targetFarme = null;
            Debug.Log(dir.style);
            // A step with no style shows only the plain background, text and grid, with no
            // highlight and no change to other panels.
            if (string.IsNullOrEmpty(dir.style))
            {
                backGround.SetActive(true);
                dirPanel = null;
            }
            else
            {
                // Each style sets the `enabled` state of every Selectable on all other panels.
                // Circle, Box and Empty turn input on, while BoxOnlyShow and Null turn it off. A
                // style string that matches no case leaves input unchanged and shows no highlight.
                switch (dir.style)
                {
                    case "Style_Circle":
                        curStyle = circle;
                        curStyle.SetActive(true);
                        foreach (UIPanel panel in UIManager.Instance.panels)
                        {
                            if (!panel.Equals(this))
                            {
                                foreach (Selectable selectable in panel.GetComponentsInChildren<Selectable>())
                                {
                                    selectable.enabled = true;
                                }
                            }
                        }
                        break;
                    case "Style_Box":
                        curStyle = box;
                        curStyle.SetActive(true);
                        foreach (UIPanel panel in UIManager.Instance.panels)
                        {
                            if (!panel.Equals(this))
                            {
                                foreach (Selectable selectable in panel.GetComponentsInChildren<Selectable>())
                                {
                                    selectable.enabled = true;
                                }
                            }
                        }
                        break;
                    // The only style that also turns on buttonFrame, and one of two that block
                    // input on other panels.
                    case "Style_BoxOnlyShow":
                        curStyle = boxOnlyShow;
                        curStyle.SetActive(true);
                        buttonFrame.SetActive(true);
                        foreach (UIPanel panel in UIManager.Instance.panels)
                        {
                            if (!panel.Equals(this))
                            {
                                foreach (Selectable selectable in panel.GetComponentsInChildren<Selectable>())
                                {
                                    selectable.enabled = false;
                                }
                            }
                        }
                        break;
                    // Null and Empty show no highlight object, so curStyle stays null and no area
                    // is positioned for them later.
                    case "Style_Null":
                        foreach (UIPanel panel in UIManager.Instance.panels)
                        {
                            if (!panel.Equals(this))
                            {
                                foreach (Selectable selectable in panel.GetComponentsInChildren<Selectable>())
                                {
                                    selectable.enabled = false;
                                }
                            }
                        }
                        break;
                    case "Style_Empty":
                        foreach (UIPanel panel in UIManager.Instance.panels)
                        {
                            if (!panel.Equals(this))
                            {
                                foreach (Selectable selectable in panel.GetComponentsInChildren<Selectable>())
                                {
                                    selectable.enabled = true;
                                }
                            }
                        }
                        break;
                }


                if (!string.IsNullOrEmpty(dir.panel))
                {
                    // dir.panel has the form "PanelName.TargetName"; for example
                    // "ShopPanel.BuyButton" gives the panel name "ShopPanel" and the target key
                    // "BuyButton".
                    var parts = dir.panel.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    dirPanel = UIManager.Instance.GetPanel(parts[0]);
                    // If the target is not found, backGround stays in whatever state it was
                    // already in.
                    var dirObject = dirPanel.GetDir(parts[1]);
                    if (dirObject != null)
                    {
                        targetFarme = dirObject.GetComponent<DirectionLabel>().Frame;
                        backGround.SetActive(false);
                        // The highlight area copies the target frame's position (converted through
                        // GetUIPos) and its size, so it sits exactly over the frame.
                        if (curStyle != null)
                        {
                            var rect = curStyle.transform.Find("Area").GetComponent<RectTransform>();
                            rect.anchoredPosition = UIManager.Instance.GetUIPos(targetFarme.transform.position);
                            rect.sizeDelta = targetFarme.GetComponent<RectTransform>().sizeDelta;
                        }
                    }
                }
                // A step with a model hides the background and returns early, so the button, the
                // text and the grid pivot are not updated for it.
                if (!string.IsNullOrEmpty(dir.model))
                {
                    backGround.SetActive(false);
                    return;
                }
            }
            // pos is used as the grid's pivot, which sets where the info box is placed around its
            // anchor.
            button.SetActive(dir.showButton);
            text.GetComponent<GlobalText>().Show(dir.info);
            grid.pivot = dir.pos;
            grid.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the current step again to rebuild its layout, but only while DirectionManager
        /// reports CanWeather as false.
        /// </summary>
        public void RefreshCurDir()
        {
            if (!DirectionManager.CurrentInstance.CanWeather)
            {
                Show(dir);
            }
        }

        /// <summary>
        /// Runs every frame so the highlight follows a target that moves or resizes. It does
        /// nothing when no style is shown or no target frame was found.
        /// </summary>
        public override void UpdateFrame(float timeStep)
        {
            if (curStyle != null && curStyle.activeInHierarchy && !string.IsNullOrEmpty(dir.panel) && targetFarme != null)
            {
                var rect = curStyle.transform.Find("Area").GetComponent<RectTransform>();
                rect.anchoredPosition = UIManager.Instance.GetUIPos(targetFarme.transform.position);
                rect.sizeDelta = targetFarme.GetComponent<RectTransform>().sizeDelta;
            }
        }
        /// <summary>
        /// 设置进行下一步
        /// </summary>
        /// <param name="key"></param>
        public void Next(string key)
        {
            // When no step has been shown yet, the call is ignored; a key that does not match the
            // step's key also does nothing.
            if (dir == null) return;
            if (dir.key.Equals(key))
            {
                Next();
            }
        }

        /// <summary>
        /// The panel closes before DirectionManager moves on, so the next step can open it again
        /// through Show.
        /// </summary>
        public void Next()
        {
            Close();
            DirectionManager.CurrentInstance.Next();
        }

    }
}
