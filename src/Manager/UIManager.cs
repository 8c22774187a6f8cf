/*
 * Manages the UI canvas under the persistent UI camera and a cache of panels that are instantiated
 * on demand from prefabs under "UI/", keyed by name. Each frame Update runs per-frame panel
 * updates, a forced refresh about once per second for panels flagged minRefresh, the refresh
 * check, the game-menu key and any direction refresh requested through RefreshDirRequest. The
 * shared BlackPanel is created in the constructor but kept out of the cache, and UpdateBlack
 * places it under the topmost showing panel that asks for a backdrop. Panel fonts are switched
 * between the Chinese and English assets to match the language setting whenever a panel is created
 * or RefreshAll runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valvara.UI;
using Valvara.Util;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valvara;
using Valvara.Manager;

namespace Valvara.Manager
{
    public class UIManager : Singleton<UIManager>
    {
        Camera uiCamera;
        Canvas canvas;

        BlackPanel blackPanel;

        public List<UIPanel> panels = new List<UIPanel>();
        Dictionary<string, UIPanel> panelDic = new Dictionary<string, UIPanel>();

        GraphicRaycaster uiRaycaster;

        /// <summary>
        /// Requires scene objects named "GameBehaviour" and "UICamera", with a "Canvas" child under
        /// the camera. The font assets are read first because GetPanel&lt;BlackPanel&gt; below
        /// already calls RefreshFontAsset, which compares against them.
        /// </summary>
        public UIManager()
        {
            tMP_FontAsset_CN = GameObject.Find("GameBehaviour").GetComponent<GameBehaviour>().tMP_FontAsset_CN;
            tMP_FontAsset_EN = GameObject.Find("GameBehaviour").GetComponent<GameBehaviour>().tMP_FontAsset_EN;  
            tMP_FontAsset_CN_MB = GameObject.Find("GameBehaviour").GetComponent<GameBehaviour>().tMP_FontAsset_CN_MB;
            tMP_FontAsset_EN_MB = GameObject.Find("GameBehaviour").GetComponent<GameBehaviour>().tMP_FontAsset_EN_MB;
            panelDic = new Dictionary<string, UIPanel>();
            panels = new List<UIPanel>();

            uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            canvas = uiCamera.transform.Find("Canvas").GetComponent<Canvas>();
            uiRaycaster = canvas.GetComponent<GraphicRaycaster>();

            // Keeps the camera, and the canvas and panels parented under it, alive across scene
            // loads.
            Object.DontDestroyOnLoad(uiCamera.gameObject);
            blackPanel = GetPanel<BlackPanel>();
            refreshDir = false;
        }

        /// <summary>
        /// Looks the panel up by its type name; on a miss it instantiates the prefab
        /// "UI/&lt;TypeName&gt;" under the canvas, applies the language fonts and caches it. The
        /// BlackPanel is never cached, so the manager keeps its own reference to it in blackPanel.
        /// </summary>
        public T GetPanel<T>() where T : UIPanel
        {
            UIPanel panel;
            string panelName = typeof(T).Name;
            panelDic.TryGetValue(panelName, out panel);
            if (panel == null)
            {
                panel = Object
                    .Instantiate(ResourceUtil.Load<GameObject>("UI/" + panelName), canvas.transform)
                    .GetComponent<UIPanel>();
                RefreshFontAsset(panel);
                if (!(panel is BlackPanel))
                {
                    panelDic.Add(panelName, panel);
                    panels.Add(panel);
                }
            }

            // Yields null when the prefab's UIPanel component is not of type T.
            return panel as T;
        }

        /// <summary>
        /// Swaps each text's font to its counterpart in the current language, searching inactive
        /// children too: "cn" maps EN to CN and EN_MB to CN_MB, and "en" maps them back. Texts in
        /// any other font, and any other language string, are left unchanged.
        /// </summary>
        public void RefreshFontAsset(UIPanel panel)
        {
            switch (Singleton<SettingManager>.Instance.GetLanguageStr())
            {
                case "cn":
                {
                    foreach (var item in panel.GetComponentsInChildren<TMP_Text>(true))
                    {
                        if (item.font != null)
                        {
                            if(item.font.Equals(tMP_FontAsset_EN)){
                                item.font = tMP_FontAsset_CN;
                            }else if(item.font.Equals(tMP_FontAsset_EN_MB)){
                                item.font = tMP_FontAsset_CN_MB;
                            }
                            
                        }
                    }

                    break;
                }
                case "en":
                {
                    foreach (var item in panel.GetComponentsInChildren<TMP_Text>(true))
                    {
                        if (item.font != null)
                        {
                            if(item.font.Equals(tMP_FontAsset_CN)){
                                item.font = tMP_FontAsset_EN;
                            }else if(item.font.Equals(tMP_FontAsset_CN_MB)){
                                item.font = tMP_FontAsset_EN_MB;
                            }
                        }
                    }
                    
                    break;
                }
            }
        }

        TMP_FontAsset tMP_FontAsset_CN;
        TMP_FontAsset tMP_FontAsset_EN;
        TMP_FontAsset tMP_FontAsset_CN_MB;
        TMP_FontAsset tMP_FontAsset_EN_MB;

        /// <summary>
        /// Does the same as the generic overload, but keyed by the given name, which must be the
        /// prefab file name; it shares a cache entry with GetPanel&lt;T&gt; only when that name
        /// equals the type name.
        /// </summary>
        public UIPanel GetPanel(string panelName)
        {
            UIPanel panel;
            panelDic.TryGetValue(panelName, out panel);
            if (panel == null)
            {
                panel = Object
                    .Instantiate(ResourceUtil.Load<GameObject>("UI/" + panelName), canvas.transform)
                    .GetComponent<UIPanel>();
                RefreshFontAsset(panel);
                if (!(panel is BlackPanel))
                {
                    panelDic.Add(panelName, panel);
                    panels.Add(panel);
                }
            }

            return panel;
        }

        /// <summary>
        /// Scans canvas children from the last, drawn on top, to the first and backs the first
        /// showing non-black panel that has a black mode. The index is counted as if the black
        /// panel were removed: with the black panel at sibling 2 and the target at 5, the index
        /// passed is 4.
        /// </summary>
        public void UpdateBlack()
        {
            for (int i = canvas.transform.childCount - 1; i >= 0; i--)
            {
                UIPanel p = canvas.transform.GetChild(i).GetComponent<UIPanel>();
                if (!(p is BlackPanel) && p != null && p.IsShowing && p.black != UIBlack.Null)
                {
                    int index = p.transform.GetSiblingIndex();
                    if (index > blackPanel.transform.GetSiblingIndex())
                    {
                        index--;
                    }

                    blackPanel.Show(p.black, index);
                    return;
                }
            }

            for (int i = canvas.transform.childCount - 1; i >= 0; i--)
            {
                UIPanel p = canvas.transform.GetChild(i).GetComponent<UIPanel>();
                if (!(p is BlackPanel) && p != null && p.IsShowing && p.black != UIBlack.Null)
                {
                    int index = p.transform.GetSiblingIndex();
                    if (index > blackPanel.transform.GetSiblingIndex())
                    {
                        index--;
                    }

                    blackPanel.Show(p.black, index);
                    return;
                }
            }

            // 全部unomal
            blackPanel.Close();
        }

        /// <summary>
        /// Hidden panels are not marked for refresh, but their GlobalText components, including
        /// inactive ones, and their fonts are still updated.
        /// </summary>
        public void RefreshAll()
        {
            foreach (UIPanel panel in panels)
            {
                if (panel.IsShowing)
                {
                    panel.NeedRefresh();
                }

                foreach (GlobalText item in panel.GetComponentsInChildren<GlobalText>(true))
                {
                    item.Refresh();
                }

                RefreshFontAsset(panel);
            }
        }

        /// <summary>
        /// Counts canvas children, skipping target itself, up to the first whose panel layer is
        /// above the given layer; children without a UIPanel still count. With child layers [1, 2,
        /// 3] and layer 2, the loop stops at the third child and returns 2.
        /// </summary>
        public int GetLayer(UILayer layer, Transform target)
        {
            int index = 0;
            // 根据层来判断它应该在哪一层显示，返回它应该处在的子节点下标
            for (int i = 0; i < canvas.transform.childCount; i++)
            {
                if (!canvas.transform.GetChild(i).transform.Equals(target))
                {
                    if (canvas.transform.GetChild(i).GetComponent<UIPanel>() != null &&
                        canvas.transform.GetChild(i).GetComponent<UIPanel>().layer > layer)
                    {
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Reuses the first inactive child of the grid that holds a label of type T by reactivating
        /// it; otherwise it instantiates the prefab at "UI/Label/&lt;label&gt;", where label
        /// defaults to the type name.
        /// </summary>
        public T GetLabel<T>(Transform grid, string label = null) where T : UILabel
        {
            label ??= typeof(T).Name;

            for (int i = 0; i < grid.childCount; i++)
            {
                GameObject child = grid.GetChild(i).gameObject;
                if (!child.activeSelf)
                {
                    UILabel p = child.GetComponent<UILabel>();
                    if (p != null && p is T labelObj)
                    {
                        child.SetActive(true);
                        
                        return labelObj;
                    }
                }
            }

            return Object
                .Instantiate(ResourceUtil.Load<T>(Path.Combine("UI/Label", label)), grid)
                .GetComponent<UILabel>() as T;
        }

        /// <summary>
        /// Reactivates the first inactive child; when every child is active it clones child 0, so
        /// the grid must already hold at least one child.
        /// </summary>
        public GameObject GetFirstLabel(Transform grid)
        {
            for (int i = 0; i < grid.childCount; i++)
            {
                GameObject child = grid.GetChild(i).gameObject;
                if (!child.activeSelf)
                {
                    child.SetActive(true);
                    return child;
                }
            }

            return Object.Instantiate(grid.GetChild(0).gameObject, grid);
        }

        /// <summary>
        /// Accumulates frame time for the once-per-second forced refresh in Update.
        /// </summary>
        float minStep = 0;
        /// <summary>
        /// Set by RefreshDirRequest and consumed at the end of Update, so any number of requests
        /// within a frame lead to one refresh pass.
        /// </summary>
        bool refreshDir;

        public void Update(float timeStep)
        {
            for (int i = 0; i < panels.Count; i++)
            {
                if (panels[i].IsShowing)
                {
                    panels[i].UpdateFrame(timeStep);
                }
            }

            // Time is added until the total reaches 1; the next frame subtracts 1 and fires the
            // refresh without adding its own step. With 0.4-second steps the total goes 0.4, 0.8,
            // 1.2, and the fourth frame fires the refresh and leaves 0.2.
            if (minStep < 1)
            {
                minStep += timeStep;
            }
            else
            {
                minStep -= 1;
                for (int i = 0; i < panels.Count; i++)
                {
                    if (panels[i].IsShowing && panels[i].minRefresh)
                    {
                        panels[i].NeedRefresh();
                    }
                }
            }

            // Runs after the timed NeedRefresh calls, so panels marked above are checked in this
            // same frame.
            for (int i = 0; i < panels.Count; i++)
            {
                if (panels[i].IsShowing)
                {
                    panels[i].TestRefresh();
                }
            }

            if (Singleton<KeyBindingManager>.Instance.GetBinding(ActionType.GameMenu).KeyDown())
            {
                if (TransientSingleton<DirectionManager>.CurrentInstance == null || TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
                {
                    // Offers the key to panels from the top child downward, stopping at index 1 so
                    // child 0 is never asked; the first panel whose Esc returns true consumes it.
                    // Only when none does can the settings panel open.
                    for (int i = canvas.transform.childCount - 1; i > 0; i--)
                    {
                        UIPanel ui = canvas.transform.GetChild(i).GetComponent<UIPanel>();
                        if (ui != null && ui.Esc())
                        {
                            return;
                        }
                    }

                    if (Singleton<GameManager>.Instance.GetGameState() is GameStateGame && CanSystem())
                    {
                        GetPanel<SettingGamePanel>().Show();
                    }
                }
            }

            if (refreshDir)
            {
                // The flag is cleared before the pass. GetPanel creates DirectionPanel if it does
                // not exist yet.
                refreshDir = false;
                foreach (UIPanel panel in panels)
                {
                    panel.RefreshDir();
                }

                GetPanel<DirectionPanel>().RefreshCurDir();
            }
        }

        /// <summary>
        /// True while any showing panel has ignoreCamera set.
        /// </summary>
        public bool IgnoreCamera
        {
            get
            {
                for (int i = panels.Count - 1; i >= 0; i--)
                {
                    if (panels[i].IsShowing && panels[i].ignoreCamera)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Blocked on the bag map, and by any showing panel above the Stay layer unless it has
        /// ignoreEsc, is the DirectionPanel or has esc set. The blocking panel's name is logged.
        /// Requires a current GlobalMapManager.
        /// </summary>
        bool CanSystem()
        {
            if(TransientSingleton<GlobalMapManager>.CurrentInstance.IsBagMap) return false;
            for (int i = panels.Count - 1; i >= 0; i--)
            {
                if (!panels[i].ignoreEsc && panels[i].IsShowing && !(panels[i] is DirectionPanel) &&
                    !panels[i].esc && panels[i].layer > UILayer.Stay)
                {
                    Debug.Log(panels[i].name);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The opposite test from CanSystem: here a showing panel above the Stay layer blocks only
        /// when its esc flag is set.
        /// </summary>
        public bool CanSystemInBagMap()
        {
            

            for (int i = panels.Count - 1; i >= 0; i--)
            {
                if (panels[i].IsShowing && panels[i].esc &&  panels[i].layer > UILayer.Stay)
                {
                    
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Calls CloseOnly on every modal panel other than targetPanel; every canvas child must
        /// carry a UIPanel because the result is used without a null check.
        /// </summary>
        public void CloseOther(UIPanel targetPanel)
        {
            for (int i = 0; i < canvas.transform.childCount; i++)
            {
                UIPanel uiPanel = canvas.transform.GetChild(i).GetComponent<UIPanel>();
                if (uiPanel.modal && !uiPanel.Equals(targetPanel))
                {
                    uiPanel.CloseOnly();
                }
            }
        }

        /// <summary>
        /// Searches from the top and calls OnlyShow on the single topmost modal panel other than
        /// targetPanel.
        /// </summary>
        public void CloseCur(UIPanel targetPanel)
        {
            for (int i = canvas.transform.childCount - 1; i >= 0; i--)
            {
                UIPanel uiPanel = canvas.transform.GetChild(i).GetComponent<UIPanel>();
                if (uiPanel.modal && !uiPanel.Equals(targetPanel))
                {
                    uiPanel.OnlyShow();
                    break;
                }
            }
        }

        /// <summary>
        /// Object.Destroy takes effect at the end of the frame, so destroyed panels are still
        /// canvas children during the rebuild loop; they are skipped there because their dontClear
        /// is false. Kept panels are re-keyed by their concrete type name, and every canvas child
        /// must carry a UIPanel.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < panels.Count; i++)
            {
                if (!panels[i].dontClear)
                {
                    Object.Destroy(panels[i].gameObject);
                }
            }

            panels.Clear();
            panelDic.Clear();

            for (int i = 0; i < canvas.transform.childCount; i++)
            {
                UIPanel p = canvas.transform.GetChild(i).GetComponent<UIPanel>();
                if (p.dontClear)
                {
                    panels.Add(p);
                    panelDic.Add(p.GetType().Name, p);
                }
            }
        }

        public bool HaveBlack => blackPanel.Black;

        /// <summary>
        /// Projects through Camera.main to screen space, then into canvas-local space through the
        /// canvas camera.
        /// </summary>
        public Vector2 WorldToUIPoint(Vector3 worldPos)
        {
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,
                Camera.main.WorldToScreenPoint(worldPos), canvas.worldCamera, out localPos);
            return localPos;
        }

        public Vector2 WorldToUIPoint(Camera camera, Vector3 worldPos)
        {
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,
                camera.WorldToScreenPoint(worldPos), canvas.worldCamera, out localPos);
            return localPos;
        }

        /// <summary>
        /// Uses the canvas camera for both the world-to-screen and the screen-to-canvas step.
        /// </summary>
        public Vector2 GetUIPos(Vector3 pos)
        {
            Vector2 screenPos = canvas.worldCamera.WorldToScreenPoint(pos);
            Vector2 uiPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), screenPos,
                canvas.worldCamera, out uiPos);
            return uiPos;
        }

        public  bool isInsideAnyPanels(Vector2 position)
        {
            //무언가에 선택되면 성공판정
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                return true;
            }

            // Raycasts only this canvas's cached GraphicRaycaster at the given screen position;
            // any hit counts as inside.
            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = position;
            List<RaycastResult> result = new List<RaycastResult>();
            uiRaycaster.Raycast(ped, result);
            Debug.Log(result.Count);
            return result.Count >0;
        }
        
        /// <summary>
        /// Without a current DirectionManager the request is dropped rather than queued.
        /// </summary>
        public void RefreshDirRequest()
        {
            if (TransientSingleton<DirectionManager>.CurrentInstance != null)
            {
                refreshDir = true;
            }
        }

        /// <summary>
        /// True while any showing panel has pause set.
        /// </summary>
        public bool Paused
        {
            get
            {
                for (int i = 0; i < panels.Count; i++)
                {
                    if (panels[i].IsShowing && panels[i].pause)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Performs the same raycast at the mouse position, without the selected-object shortcut.
        /// </summary>
        public bool CheckGuiRaycastObjects()
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);

            eventData.pressPosition = Input.mousePosition;
            eventData.position = Input.mousePosition;

            List<RaycastResult> list = new List<RaycastResult>();
            canvas.GetComponent<GraphicRaycaster>().Raycast(eventData, list);
            return list.Count > 0;
        }
        
        /// <summary>
        /// Bounds are inclusive: a point with x equal to Screen.width or y equal to Screen.height
        /// counts as on screen.
        /// </summary>
        public bool InScreen(Vector2 pos)
        {
            if(pos.x < 0) return false;
            if(pos.x > Screen.width) return false;
            if(pos.y < 0) return false;
            if(pos.y > Screen.height) return false;
            return true;
        }
        
    }
}
