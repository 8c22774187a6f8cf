/*
 * Drives the shelf screen: one row label per ballhouse unlock entry and five slots per unlocked
 * row, with click to select and drag to move or swap items. Select opens the info panel for a
 * slot's ActorConfig. MouseDown starts a drag that puts a model copy under the anchor; UpdateFrame
 * moves the copy with the mouse and, on release, drops it on the nearest slot, and MouseUp then
 * rewrites ShelvesManager. Get places the selected item on the map near the ballhouse.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Util;
using Valvara.Manager;

namespace Valvara.UI
{

    /// <summary>
    /// 货架
    /// </summary>
    public class ShelvesPanel : UIPanel
    {
        public Transform grid;
        public Transform anchor;
        public ScrollRect scrollRect;

        public InfoPanel_PartUI infoPanel;
        /// <summary>
        /// clickIndex and dragIndex use -1 for no selection and no drag; slot indices are row * 5 +
        /// column, the order in which UpdateFrame collects slots.
        /// </summary>
        private int clickIndex = -1;
        private ActorConfig clickActorConfig;
        public int dragIndex = -1;
        private ActorConfig dragActorConfig;

        protected override void Init()
        {
            base.Init();

            //构建列表
            for (int i = 0; i < Manager.TransientSingleton<BuildingManager>.CurrentInstance.Find("ballhouse").GetConfig<StaticBuildingConfig>().unlockDiamond.Length; i++)
            {
                Manager.Singleton<UIManager>.Instance.GetLabel<ShelvesLabel>(grid).Init();
            }
        }

        public override void Show()
        {
            base.Show();
            this.scrollRect.enabled = true;
            this.clickActorConfig = null;
            this.dragActorConfig = null;
            this.clickIndex = -1;
            this.dragIndex = -1;
            this.infoPanel.Close();
        }

        protected override void Refresh()
        {
            base.Refresh();

            if (this.anchor.childCount > 0)
            {
                Destroy(this.anchor.GetChild(0).gameObject);
            }

            for (int i = 0; i < this.grid.childCount; i++)
            {
                // Rows below MaxLine are shown unlocked; of the rest, only the row at index
                // MaxLine gets true as the second argument, e.g. MaxLine 2 unlocks rows 0 and 1
                // and flags row 2.
                if (i < Manager.TransientSingleton<ShelvesManager>.CurrentInstance.MaxLine)
                {
                    this.grid.GetChild(i).GetComponent<ShelvesLabel>().Show(true, false);
                }
                else
                {
                    this.grid.GetChild(i).GetComponent<ShelvesLabel>().Show(false, i== Manager.TransientSingleton<ShelvesManager>.CurrentInstance.MaxLine);
                }
            }

        }

        public override void UpdateFrame(float timeStep)
        {
            base.UpdateFrame(timeStep);
            if (this.dragActorConfig != null)
            {
                // Mouse pixels are scaled to a 1080-unit-tall reference, e.g. on a 720-pixel-high
                // screen (360, 360) becomes (540, 540).
                this.anchor.GetComponent<RectTransform>().anchoredPosition = Input.mousePosition * 1080f / Screen.height;
            }

            // This runs on every left-button release, but MouseUp does nothing unless a drag is
            // active.
            if (Input.GetMouseButtonUp(0))//每帧判断一次鼠标是否抬起
            {
                List<Transform> slots = new List<Transform>();

                for (int i = 0; i < this.grid.childCount; i++)
                {
                    if (i < Manager.TransientSingleton<ShelvesManager>.CurrentInstance.MaxLine)
                    {
                        //每行放置5个可以购买货架
                        for (int j = 0; j < 5; j++)
                        {
                            slots.Add(this.grid.GetChild(i).Find("Unlock").GetChild(j));
                        }
                    }
                }    
                // The slot closest to the anchor wins, however far away; with no unlocked rows the
                // list is empty and IndexOf(null) passes -1.
                MouseUp(slots.IndexOf(slots.OrderBy(x => Vector2.Distance(x.transform.position, this.anchor.position)).FirstOrDefault()));
            }
        }

        public void Select(int index)
        {
            // Clicking the selected slot again deselects it; an empty slot is ignored and keeps
            // any earlier selection.
            if (this.clickIndex == index)
            {
                this.clickIndex = -1;
                this.infoPanel.Close();
                return;
            }
            var product = Manager.TransientSingleton<ShelvesManager>.CurrentInstance.Get(index);
            if (product == null)
            {
                return;
            }
             
            this.clickIndex = index;
            this.clickActorConfig = product;
            this.infoPanel.Show(product);

        }
        public void MouseDown(int index)
        {
            var product = Manager.TransientSingleton<ShelvesManager>.CurrentInstance.Get(index);
            if (product == null)
            {
                return;
            }
            this.dragIndex = index;
            this.dragActorConfig = product;
            // Scrolling is turned off during a drag so mouse movement moves the item instead of
            // the list.
            this.scrollRect.enabled = false;
            this.ShowAnchor();
        }

        public void MouseUp(int index)
        {
            //锚点变化判断
            if (this.dragActorConfig != null)
            {
                //滑动模式打开
                this.scrollRect.enabled = true;
                //关闭锚点
                this.CloseAnchor();

                //数据变化
                //原位置为空
                Manager.TransientSingleton<ShelvesManager>.CurrentInstance.Set(this.dragIndex, null);
                //获取当前托盘
                var product = Manager.TransientSingleton<ShelvesManager>.CurrentInstance.Get(index);
                if (product != null)
                {
                    //如果有 放回原位置
                    Manager.TransientSingleton<ShelvesManager>.CurrentInstance.Set(this.dragIndex, product);
                }
                //覆盖托盘
                Manager.TransientSingleton<ShelvesManager>.CurrentInstance.Set(index, this.dragActorConfig);
                //选中的物品跟随移动
                if (this.clickIndex == this.dragIndex)
                {
                    this.clickIndex = index;
                }
                else if (this.clickIndex == index)
                {
                    this.clickIndex = this.dragIndex;
                }

                this.dragActorConfig = null;
                this.Refresh();

                // A press and release on one slot acts as a click; since Select toggles, releasing
                // on the already selected slot deselects it.
                if (index == this.dragIndex)
                {
                    this.Select(index);
                }

                this.dragIndex = -1;
            }
        }

        private void CloseAnchor()
        {
            if (this.anchor.childCount > 0)
            {
                GameObject.Destroy(this.anchor.GetChild(0).gameObject);
            }
        }

        private void ShowAnchor()
        {
            //清空列表
            if (this.anchor.childCount > 0)
            {
                GameObject.Destroy(this.anchor.GetChild(0).gameObject);
            }

            if(this.dragActorConfig != null)
            {
                var animal = GameObject.Instantiate(this.dragActorConfig.Model, this.anchor);
                animal.transform.localScale = Vector2.one * 300f;
                animal.SpriteRenderer2Image(false);
                animal.transform.Find("Area").gameObject.SetActive(false);
                // Raycasts are turned off on the copy's images so it does not block pointer events
                // meant for the slots beneath it.
                foreach (var item in animal.GetComponentsInChildren<Image>())
                {
                    item.raycastTarget = false;
                }
            }

        }

        /// <summary>
        /// Relies on a prior Select: it removes and places the item at clickIndex using
        /// clickActorConfig.
        /// </summary>
        public void Get()
        {
            //找空位
            var node = Manager.TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.FindNearNode(Manager.TransientSingleton<BuildingManager>.CurrentInstance.Find("ballhouse").model.transform.position, (x) => x.actor == null && x.nodeState == AstarClass.NodeState.Normal);
            if (node == null)
            {
                Manager.Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(Manager.StringList.Get("NoArea"));
            }
            else
            {
                //放置动物
                //有空位
                //从货架中取出
                Manager.TransientSingleton<ShelvesManager>.CurrentInstance.Remove(this.clickIndex);
                //构建动物
                var actor = TransientSingleton<ActorManager>.CurrentInstance.CreatActor(this.clickActorConfig, node, Manager.TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap, 0);

                this.clickIndex = -1;
                this.clickActorConfig = null;

                this.infoPanel.Close();
                this.Refresh();
            }

        }
    }
}
