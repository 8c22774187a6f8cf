/*
 * Base for UI panels, each with a first child used as a root that is shown or hidden as a whole.
 * Show makes the root visible, orders the panel within its layer, calls UpdateBlack, and calls
 * CloseOther when modal, then runs Refresh. NeedRefresh and TestRefresh let callers defer a
 * refresh. Close hides the root and repeats the UpdateBlack and modal bookkeeping, slightly
 * delayed on the bag map.
 */
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    public class UIPanel : MonoBehaviour
    {
        public UILayer layer = UILayer.Main;

        public UIBlack black;

        public bool playOpenSound;
        public bool pause;//暂停游戏
        public bool esc;
        public bool modal;
        public bool dontClear;
        public bool minRefresh;
        public bool ignoreEsc;
        public bool ignoreCamera;

        protected Transform root;

        bool needRefresh;

        public DirectionLabel[] dirList;

        public void Awake()
        {
            // The panel's content must be its first child, and Init runs before that root is
            // hidden.
            root = transform.GetChild(0);
            Init();
            // Including inactive children collects DirectionLabels even in hidden subtrees; the
            // list changes only here and in RefreshDir, so labels added later need RefreshDir.
            dirList = root.GetComponentsInChildren<DirectionLabel>(true);
            root.gameObject.SetActive(false);
        }

        protected virtual void Init()
        {

        }

        public void RefreshDir()
        {
            dirList = root.GetComponentsInChildren<DirectionLabel>(true);
        }

        public virtual void Show()
        {
            OnlyShow();

            Refresh();
        }

        public virtual void OnlyShow()
        {
            root.gameObject.SetActive(true);

            // Black-layer panels keep their current sibling position.
            if (layer != UILayer.Black)
            {
                transform.SetSiblingIndex(Singleton<UIManager>.Instance.GetLayer(this.layer, transform));
            }
            // BlackPanel does not call UpdateBlack on itself.
            if (!(this is BlackPanel))
            {
                Singleton<UIManager>.Instance.UpdateBlack();
            }
            if (modal)
            {
                Singleton<UIManager>.Instance.CloseOther(this);
            }
            if (playOpenSound)
            {
                Singleton<AudioManager>.Instance.Play(Singleton<MusicManager>.Instance.GetSound("uiopen"));
            }
        }

        public void NeedRefresh()
        {
            needRefresh = true;
        }

        protected virtual void Refresh()
        {

        }

        public bool IsShowing
        {
            get
            {
                // Before Awake has set root, the panel counts as not showing.
                if (root == null)
                {
                    return false;
                }
                return this.root.gameObject.activeInHierarchy;
            }
        }

        public virtual void Close()
        {
            if (TransientSingleton<GlobalMapManager>.CurrentInstance != null && TransientSingleton<GlobalMapManager>.CurrentInstance.IsBagMap)
            {
                // On the bag map the hide is postponed by 0.01 seconds through Invoke by method
                // name, so renaming LaterClose breaks it.
                Invoke("LaterClose", 0.01f);
                return;
            }

            LaterClose();
        }

        void LaterClose()
        {
            if (root == null)
            {
                return;
            }
            root.gameObject.SetActive(false);
            if (!(this is BlackPanel))
            {
                Singleton<UIManager>.Instance.UpdateBlack();
            }
            if (modal)
            {
                Singleton<UIManager>.Instance.CloseCur(this);
            }
        }

        public virtual void UpdateFrame(float timeStep)
        {

        }

        public virtual bool Esc()
        {
            if (!IsShowing)
            {
                return false;
            }
            // The return value tells the caller whether this panel consumed the key; hidden panels
            // never do.
            if (esc)
            {
                this.Close();
            }
            return esc;
        }

        public void TestRefresh()
        {
            if (needRefresh)
            {
                // The flag is cleared before Refresh, so any number of NeedRefresh calls collapse
                // into one Refresh per TestRefresh.
                needRefresh = false;
                Refresh();
            }
        }

        public GameObject GetDir(string dir)
        {
            for (int i = 0; i < this.dirList.Length; i++)
            {
                // The first DirectionLabel with a matching key wins, and null comes back if none
                // matches.
                if (this.dirList[i].key.Equals(dir))
                {
                    return this.dirList[i].gameObject;
                }
            }
            return null;
        }

        public void CloseOnly()
        {
            // This hides only the root and skips UpdateBlack and CloseCur.
            root.gameObject.SetActive(false);
        }
    }
}
