using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Valvara.Util;
using System.Collections.Generic;
using AstarClass;
using UnityEngine.EventSystems;
using Valvara.UI;

namespace Valvara.Manager
{
    public class InputManager : Singleton<InputManager>
    {
        public Texture2D[] cursors;

        private RaycastHit hit;

        private GameObject model;
        public Actor actor;
        public Animal animal;
        private Node cacheNode;
        private List<Actor> actorList;
        private List<Actor> cacheActorList = new List<Actor>();
        private List<Node> cacheNodeList = new List<Node>();
        private Vector2 startPos;

        private bool move;
        private bool drag;
        private bool doubleClick;
        private bool inArea;
        private bool mouseDown;
        
        private StaticBuilding building;
        private StaticBuilding lastBuilding;

        private RaycastHit[] hits;
        private bool flag;
        private bool focusStatus;

        public InputManager()
        {
            actorList = new List<Actor>();
        }

        public void Clear()
        {
            if (actor != null)
            {
                actor.CloseSelect();
            }
            actor = null;
            animal = null;
            cacheNode = null;
            move = false;
            drag = false;
            doubleClick = false;
            mouseDown = false;
        }
        public void Update(float deltaTime)
        {
            if (Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width ||
                Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height)
            {
                MouseUp();
                Clear();
                return;
            }
            if (!EventSystem.current.IsPointerOverGameObject() && !mouseDown)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    mouseDown = true;
                    focusStatus = false;
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                            {
                                if (!DirectionManager.CurrentInstance.CanMouseDown(hit.point))
                                {
                                    Clear();
                                    return;
                                }
                                if (hit.collider != null && hit.collider.GetComponent<ThingCom>() != null)
                                {
                                    if (hit.collider.GetComponent<ThingCom>().actor is Actor && !hit.collider.GetComponent<ThingCom>().actor.destory)
                                    {
                                        actor = hit.collider.GetComponent<ThingCom>().actor as Actor;
                                        if (actor.actorState == ActorState.Fly)
                                        {
                                            actor.ShowSelectFly();
                                        }
                                    }
                                    else if (hit.collider.GetComponent<ThingCom_Building>() != null)
                                    {
                                        if (lastBuilding != null && 
                                            lastBuilding != hit.collider.GetComponent<ThingCom_Building>().actor as StaticBuilding)
                                            lastBuilding.model.GetComponent<ThingCom_Building>().Close();
                                        building = lastBuilding = hit.collider.GetComponent<ThingCom_Building>().actor as StaticBuilding; 
                                    }
                                    else if (hit.collider.GetComponent<ThingCom>().actor is Animal)
                                    {
                                        if (animal != null)
                                            animal.CloseSelect();
                                        animal = hit.collider.GetComponent<ThingCom>().actor as Animal;
                                        model = hit.collider.GetComponent<ThingCom>().actor.model;
                                        animal.Click();
                                    }
                                    else if (hit.collider.GetComponent<ThingCom_Bubble>() != null)
                                    {
                                        hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 100);
                                        model = hits.Where(x => x.collider.GetComponent<ThingCom_Bubble>() != null)
                                            .Select(x => x.collider.gameObject).OrderBy(x => x.transform.position.y).FirstOrDefault();

                                        if (model.GetComponent<ThingCom_Bubble>().bubble.localPos)
                                        {
                                            model.GetComponent<ThingCom_Bubble>().bubble.localPos = false;
                                            var node = GlobalMapManager.CurrentInstance.MainMap.astarPath.GetNode(model.transform.position);
                                            if (node.bubbles.Contains(model.GetComponent<ThingCom_Bubble>().bubble))
                                                node.bubbles.Remove(model.GetComponent<ThingCom_Bubble>().bubble);
                                        }
                                    }
                                    else if (hit.collider.GetComponent<ThingCom_UnlockLabel>() != null)
                                    {
                                        hit.collider.GetComponent<ThingCom_UnlockLabel>().Click();
                                    }
                                    else
                                        UIManager.Instance.GetPanel<GamePanel>().infoPanel.Show(hit.collider.GetComponent<ThingCom>().actor);
                                }
                                else
                                {
                                    if (hit.collider != null && hit.collider.name.Equals("Button") && hit.collider.transform.parent != null)
                                    {
                                        var nodeTouch = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.collider.transform.parent.position);
                                        if (nodeTouch.actor != null)
                                        {
                                            nodeTouch.actor.DoubleClick();
                                        }
                                    }
                                    var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                                    if (node != null)
                                    {
                                        if (node.nodeState == NodeState.Normal)
                                        {
                                            if (actor != null)
                                                actor.CloseSelect();
                                            if (animal != null)
                                                animal.CloseSelect();

                                            cacheNode = node;
                                            if (node.actor != null && !node.actor.destory)
                                            {
                                                var _actor = actor;
                                                actor = node.actor;
                                                if (_actor != null && _actor == actor && actor.actorSpawn.ProductionIsEmpty)
                                                {
                                                    doubleClick = true;
                                                }
                                                else
                                                    actor.Click();
                                                actor.PlayAni("Actor_Q");
                                                actor.SetLastPos();
                                            }
                                            else
                                            {
                                                if (actor != null)
                                                    move = true;
                                            }
                                        }
                                        else
                                        {
                                            if (node.actor != null && node.actor.NeedSun)
                                            {
                                                if (node.nodeState != NodeState.Occupied)
                                                {
                                                    DirectionManager.CurrentInstance.KeyNext("Dir_NeedSun");
                                                    node.actor.ShowNeedSun();
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        UIManager.Instance.GetPanel<GamePanel>().infoPanel.Close();
                                    }
                                }
                                startPos = Input.mousePosition;
                                drag = false;
                            }
                }
            }
            

            if (mouseDown && Input.GetMouseButton(0))
            {
                if (model != null)
                {
                    
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        // bubble
                        if(model.name.StartsWith("Bubble"))
                        {
                            model.transform.position = (Vector2)hit.point;
                        }
                        else
                        {
                            var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                            if (node != null)
                            {
                                if ((node.canMove && node.nodeState == NodeState.Normal)||node.onlyMove)
                                {
                                    model.transform.position = (Vector2)hit.point;
                                }
                            }
                        }
                        
                        if (Vector2.Distance(startPos, Input.mousePosition) > 50)
                        {
                            drag = true;
                        }
                    }

                    GameCameraManager.CurrentInstance.KeepInCamera(Input.mousePosition);
                }
                else
                {
                    // 判定点击选中后，移动物体
                    if (!move && actor != null && !actor.destory && !actor.isLock && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        // 点一下拖一下
                        if (drag || Vector2.Distance(startPos, Input.mousePosition) > 50)
                        {
                            drag = true;
                            if (actor.actorState == ActorState.Fly)
                            {
                                actor.model.transform.position = (Vector2)hit.point;
                                if (GlobalMapManager.CurrentInstance.IsMainMap)
                                {
                                    foreach(var _actor in ActorManager.CurrentInstance.Actors.Where(x => !x.bag))
                                    {
                                        _actor.StopJiya();
                                        _actor.CloseSelect();
                                        _actor.StopPingPang();
                                        _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                                    }
                                }
                                else if (GlobalMapManager.CurrentInstance.IsBagMap)
                                {
                                    foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => x.bag))
                                    {
                                        _actor.StopJiya();
                                        _actor.CloseSelect();
                                        _actor.StopPingPang();
                                        _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                                    }
                                }
                                foreach (var _animal in AnimalManager.CurrentInstance.animalList)
                                {
                                    _animal.CloseSelect();
                                }
                            }
                            else
                            {
                                var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                                if (node != null)
                                {
                                    if (node.nodeState == NodeState.Normal)
                                    {
                                        List<Actor> l = new List<Actor>();
                                        if(GlobalMapManager.CurrentInstance.IsMainMap)
                                        {
                                            l = ActorManager.CurrentInstance.Actors.Where(x => !x.beCarry && !x.isLock && !x.bag && x.config == actor.config).ToList();
                                        }else if (GlobalMapManager.CurrentInstance.IsBagMap)
                                        {
                                            l = ActorManager.CurrentInstance.Actors.Where(x => !x.beCarry && !x.isLock && x.bag && x.config == actor.config).ToList();
                                        }

                                        for(int i = 0; i < l.Count; i++)
                                        {
                                            if (l[i].actorState == ActorState.Idle)
                                                l[i].ShowSelect();
                                        }
                                    }
                                    // 无效移动、合体
                                    if (node != null && CanMoveModel(node,actor.GetConfig<ActorConfig>().size) && cacheNode != node)
                                    {
                                        actor.SetTarget(node.position, false);
                                        GameCameraManager.CurrentInstance.KeepInCamera(Input.mousePosition);

                                        cacheNode = node;
                                        actorList.Clear();
                                        if (GlobalMapManager.CurrentInstance.IsMainMap)
                                        {
                                            foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => !x.bag))
                                            {
                                                _actor.StopJiya();
                                                _actor.StopPingPang();
                                            }
                                            foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => !x.isLock && !x.bag))
                                            {
                                                _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                                            }
                                        }
                                        else if(GlobalMapManager.CurrentInstance.IsBagMap)
                                        {
                                            foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => x.bag))
                                            {
                                                _actor.StopJiya();
                                                _actor.StopPingPang();
                                            }
                                            foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => x.bag))
                                            {
                                                _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                                            }
                                        }
                                        // 挤压
                                        if (SettingManager.Instance.dragCombineToggle)
                                        {
                                            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                            {
                                                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                {
                                                    var node1 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                                                    actorList.AddRange(GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindActorList(node1,actor,true));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                            {
                                                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                {
                                                    var node1 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                                                    if (node1 != null && node1.actor!=null && node1.nodeState == NodeState.Normal)
                                                    {
                                                        if(node1.actor!=actor && !node1.actor.isLock && !node1.actor.beCarry && node1.actor.config == actor.config)
                                                        {
                                                            actorList.AddRange(GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindActorList(node, actor, false));
                                                        }    
                                                        else
                                                            actorList.Add(node1.actor);
                                                    }
                                                }
                                            }
                                        }

                                        actorList.Insert(0, actor);
                                            actorList = actorList.Distinct().Where(x => x != null).ToList();

                                        if (actorList.Count > 1)
                                        {
                                            List<Actor> len = actorList.Where(x => !x.destory && !x.beCarry && !x.isLock && x.config == actor.config).ToList();
                                            if (GlobalMapManager.CurrentInstance.IsMainMap && len.Count >= CombineManager.Instance.LinkMinCount(len.Count) && !String.IsNullOrEmpty(actorList[0].GetConfig<ActorConfig>().combine))
                                            {
                                                if (SettingManager.Instance.dragCombineToggle)
                                                {
                                                    for (int i = 1; i < len.Count; i++)
                                                    {
                                                        len[i].PingPang(node.position);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int i = 2; i < len.Count; i++)
                                                    {
                                                        len[i].PingPang(node.position);
                                                    }
                                                }
                                            }
                                            if (len.Count > 4)
                                            {
                                                UIManager.Instance.GetPanel<CombineCountPanel>().Show(len.Count, node.position);
                                            }

                                            List<Actor> cache1 = new List<Actor>();
                                            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                            {
                                                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                {
                                                    var node1 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                                                    if(node1!=null && node1.actor!=null && !node1.actor.beCarry && node1.actor != actor && node1.nodeState==NodeState.Normal)
                                                        cache1.Add(node1.actor);
                                                }
                                            }
                                            foreach (var _actor in cache1)
                                            {
                                                if (!_actor.destory)
                                                {
                                                    _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", false);
                                                    _actor.JiYa();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            UIManager.Instance.GetPanel<CombineCountPanel>().Close();
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                MouseUp();
 
            }
        }

        private void MouseUp()
        {
            if (mouseDown)
            {
                mouseDown = false;
                focusStatus = false;
                UIManager.Instance.GetPanel<CombineCountPanel>().Close();
                if (model != null)
                {
                    
                    if (model.GetComponent<ThingCom_Bubble>() != null && !drag)
                    {
                        model.GetComponent<ThingCom_Bubble>().bubble.Click();
                        if (model.GetComponent<ThingCom_Bubble>().bubble.localPos)
                        {
                            model.GetComponent<ThingCom_Bubble>().bubble.localPos = false;
                            var node = GlobalMapManager.CurrentInstance.MainMap.astarPath.GetNode(model.transform.position);
                            if (node.bubbles.Contains(model.GetComponent<ThingCom_Bubble>().bubble))
                                node.bubbles.Remove(model.GetComponent<ThingCom_Bubble>().bubble);
                        }
                    }
                    model = null;
                }

                if (lastBuilding != null)
                {
                    //点第二次的时候关闭
                    if (building != null && lastBuilding!=null && actor!=null)
                    {
                        actor.CloseSelect();
                        actor = null;
                    }
                    
                    if (!doubleClick && actor != null)
                    {
                        lastBuilding.model.GetComponent<ThingCom_Building>().Close();
                        lastBuilding = null;
                    }
                    if(building!=null)
                    {
                        building.model.GetComponent<ThingCom_Building>().Click();
                        building = null;
                    }
                }

                if (actor != null)
                {
                    if (!actor.destory && !actor.isLock)
                    {
                        if (actor.actorState == ActorState.Fly)
                        {
                            actor.CloseSelectHand();
                        }
                        if (actor.actorState == ActorState.Fly && !drag)
                        {
                                if (GlobalMapManager.CurrentInstance.IsMainMap)
                                {
                                    foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => !x.bag))
                                    {
                                        _actor.StopJiya();
                                        _actor.CloseSelect();
                                        _actor.StopPingPang();
                                        _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                                    }
                                }
                                else if (GlobalMapManager.CurrentInstance.IsBagMap)
                                {
                                    foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => x.bag))
                                    {
                                        _actor.StopJiya();
                                        _actor.CloseSelect();
                                        _actor.StopPingPang();
                                        _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                                    }
                                }
                                foreach (var _animal in AnimalManager.CurrentInstance.animalList)
                                {
                                    _animal.CloseSelect();
                                }
                                DirectionManager.CurrentInstance.newClick = false;
                                var node1 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                                var nodes = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindNearNodes(node1,1);
                                if (nodes.Count == 0)
                                {
                                    UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoArea"));
                                    actor = null;
                                    return;
                                }
                                // 设置初始位置
                                actor.SetIdle();
                                actor.SetTarget(nodes[0].position, true);
                            GameObject o = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/light");
                                o.transform.SetParent(actor.model.transform);
                                o.transform.localPosition = Vector3.zero;
                                actor = null;
                                return;
                        }
                        else
                        {
                            Node nodecache = null;
                            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                            {
                                nodecache = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                                // 无法放置
                                if (nodecache == null || !CanPlaceModel(nodecache, actor.GetConfig<ActorConfig>().size))
                                {
                                    nodecache = cacheNode;
                                }
                                // 可以放置
                                if (nodecache != null)
                                {
                                    if (move)
                                    {
                                        actorList = actorList.Distinct().Where(x => x != null).ToList();
                                        if (CanPlaceModel(nodecache, actor.GetConfig<ActorConfig>().size))
                                        {
                                            if (SettingManager.Instance.dragCombineToggle)
                                            {
                                                for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                                {
                                                    for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                    {
                                                        var node1 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(nodecache.x + i, nodecache.y + j);
                                                        actorList.AddRange(GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindActorList(node1, actor,true));
                                                    }
                                                }
                                            }
                                            


                                            actorList.Insert(0, actor);
                                            actorList = actorList.Distinct().Where(x => x != null).ToList();
                                        }
                                        else
                                        {
                                            nodecache = null;
                                        }
                                    }
                                    else if (!CanMoveModel(nodecache, actor.GetConfig<ActorConfig>().size))
                                    {
                                        nodecache = null;
                                    }
                                }
                            }
                            // 不可以放置
                            if (nodecache == null)
                            {
                                var node = actor.mapManager.astarPath.GetNode(actor.model.transform.position);
                                var nodeTarget = actor.mapManager.astarPath.GetNode(actor.lastPos);
                                if (node != nodeTarget)
                                    actor.SetTarget(actor.lastPos, true);
                            }
                            else
                            {
                                // 去除死亡单位
                                actorList = actorList.Where(x => !x.destory).ToList();
                                if (actorList.Count > 0)
                                {
                                    actor.ClearOccupy(actor.lastPos);
                                    if (actorList.Count > 1)
                                    {
                                        // 检查是否满仓
                                        // 合成，将actorList全部转变
                                        if (BubbleManager.CurrentInstance.IsFull)
                                        {
                                            UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("Bubble Full"));
                                            actor.SetTarget(actor.lastPos, true);
                                        }
                                        else
                                        {
                                            int linkMinC = actorList.Where(x => !x.beCarry && !x.isLock && x.config == actor.config).Count();
                                            if (GlobalMapManager.CurrentInstance.IsMainMap && linkMinC >= CombineManager.Instance.LinkMinCount(linkMinC) && !String.IsNullOrEmpty(actorList[0].GetConfig<ActorConfig>().combine))
                                            {
                                                // 开始合成
                                                CombineManager.Instance.SetCombine(actorList.Where(x => !x.beCarry && !x.isLock && x.config == actor.config).ToList(), nodecache);
                                            }
                                            else
                                            {
                                                // 存放在原地，然后生气气泡
                                                List<Actor> l = new List<Actor>();
                                                for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                                {
                                                    for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                    {
                                                        var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(nodecache.x + i, nodecache.y + j);
                                                        if (node != null && node.actor != null && !node.actor.destory&&!node.actor.isLock && node.nodeState == NodeState.Normal)
                                                        {
                                                            l.Add(node.actor);
                                                        }
                                                    }
                                                }
                                                l.Insert(0, actor);
                                                l = l.Distinct().Where(x => x != null).ToList();
                                                for (int i = 0; i < l.Count; i++)
                                                {
                                                    l[i].ClearOccupy(l[i].lastPos);
                                                }
                                                cacheActorList.Clear();
                                                cacheNodeList.Clear();
                                                if (!GlobalMapManager.CurrentInstance.IsMainMap)
                                                {
                                                    l = l.OrderByDescending(x => x.GetConfig<ActorConfig>().size.x * x.GetConfig<ActorConfig>().size.y).ToList();
                                                }
                                                for (int i = 0; i < l.Count; i++)
                                                {
                                                    var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindNearNodeArea(nodecache, l[i].GetConfig<ActorConfig>().size);
                                                    if (node == null)
                                                    {
                                                        BubbleManager.CurrentInstance.Creat(l[i].config, nodecache.position + UnityEngine.Random.insideUnitCircle * 0.1f);
                                                        l[i].OnlyDestory();
                                                    }
                                                    else
                                                    {
                                                        l[i].PlayAni("Actor_Idle");
                                                        l[i].SetTarget(node.position, true);
                                                        l[i].Occupy(node.position);
                                                        cacheActorList.Add(l[i]);
                                                        cacheNodeList.Add(node);
                                                    }
                                                }
                                                for (int i = 0; i < cacheActorList.Count; i++)
                                                {
                                                    cacheActorList[i].ClearOccupy(cacheNodeList[i].position);
                                                }

                                            }

                                        }
                                    }
                                    else
                                    {
                                        actor.SetTarget(nodecache.position, true);
                                    }
                                }

                                if (!doubleClick && !drag && !move && !actor.destory)
                                {
                                    if(GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point).nodeState == NodeState.Normal)
                                        actor.ShowBubble();
                                }
                            }
                        }
                    }
                    Node node2 = null;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        node2 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                    }
                    if (node2 != null && node2.nodeState == NodeState.Normal)
                    {
                        if (drag || move || actor.destory)
                        {
                            if (GlobalMapManager.CurrentInstance.IsMainMap)
                            {
                                foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => !x.bag))
                                {
                                    _actor.StopJiya();
                                    _actor.CloseSelect();
                                    _actor.StopPingPang();
                                    _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                                }
                            }
                            else if(GlobalMapManager.CurrentInstance.IsBagMap)
                            {
                                foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => x.bag))
                                {
                                    _actor.StopJiya();
                                    _actor.CloseSelect();
                                    _actor.StopPingPang();
                                    _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                                }
                            }
                            actor.click = false;
                            actor = null;
                            cacheNode = null;
                            actorList.Clear();
                        }
                    }
                }
                if (animal != null)
                {
                    Node node2 = null;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        node2 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                    }
                    if (node2 != null && node2.nodeState == NodeState.Normal)
                    {
                        if (drag || move || animal.destory)
                        {
                            UIManager.Instance.GetPanel<GamePanel>().infoPanel.Close();
                            animal.CloseSelect();
                            animal = null;
                        }
                    }
                }

                if (actor != null)
                {
                    if (doubleClick)
                    {
                        if (!drag)
                        {
                            actor.DoubleClick();
                        }
                        actor = null;
                    }
                    else
                    {
                        if (!drag)
                        {
                            actor.OnClick();
                        }
                        if (actor.actorState == ActorState.Fly)
                        {
                            actor = null;
                        }
                    }
                    Node node2 = null;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        node2 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                    }
                    if (node2 != null && node2.nodeState != NodeState.Normal)
                    {
                        if (GlobalMapManager.CurrentInstance.IsMainMap)
                        {
                            foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => !x.bag))
                            {
                                _actor.StopJiya();
                                _actor.CloseSelect();
                                _actor.StopPingPang();
                                _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                            }
                            Clear();
                        }
                        else if (GlobalMapManager.CurrentInstance.IsBagMap)
                        {
                            foreach (var _actor in ActorManager.CurrentInstance.Actors.Where(x => x.bag))
                            {
                                _actor.StopJiya();
                                _actor.CloseSelect();
                                _actor.StopPingPang();
                                _actor.model.transform.Find("Model").GetComponent<Animator>().SetBool("Idle", true);
                            }
                        }
                    }

                }
                drag = false;
                move = false;
                doubleClick = false;
            }
        }

        public void ApplicationFocus(bool focusStatus)
        {
            this.focusStatus = focusStatus;
            if(focusStatus)
            {
                MouseUp();
                Clear();
            }
        }

        private bool CanPlaceModel(Node node,Vector2Int size)
        {
            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
            {
                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                {
                    var node1 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                    if (node1 != null)
                    {
                        if (node1.actor != null && !node1.actor.Equals(actor) || node1.nodeState != NodeState.Normal)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool CanMoveModel(Node node, Vector2Int size)
        {
            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
            {
                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                {
                    var node1 = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                    if (node1 != null)
                    {
                        if (node1.nodeState != NodeState.Normal)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void TickSelected()
        {
        }
        private bool Selected()
        {
            if (Input.GetMouseButtonDown(0))
            {
            }
            return false;
        }

        public void CancelSelect(bool closePanel = false)
        {

        }

        public override void Destroy()
        {
            Clear();
            base.Destroy();
        }
    }
}
