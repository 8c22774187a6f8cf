/*
 * Turns left-mouse presses, holds and releases into selecting, dragging, placing and merging grid
 * actors, and into clicks on buildings, animals, bubbles and unlock labels. Update must run once
 * per frame and handles three phases. The press branch records what was hit in shared fields
 * (actor, animal, model, building, cacheNode, startPos, move, doubleClick). The hold branch reads
 * those fields to drag the selection and preview merges and squeezes. MouseUp uses them to place,
 * merge, scatter or send back the actor, and at its end resets the per-gesture flags. The hit
 * field is shared by all phases, and CanPlaceModel and CanMoveModel test grid footprints of the
 * currently selected actor.
 */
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
    /// <summary>
    /// Derives from Singleton&lt;InputManager&gt; and tracks one mouse gesture at a time; mouseDown
    /// keeps a second press from being processed before the first is released.
    /// </summary>
    public class InputManager : Singleton<InputManager>
    {
        public Texture2D[] cursors;

        /// <summary>
        /// Result of the most recent Physics.Raycast in any phase; MouseUp's drop of a flying actor
        /// reads it without casting again, so it holds whatever the last raycast stored.
        /// </summary>
        private RaycastHit hit;

        /// <summary>
        /// Object being dragged freely: the chosen bubble, or the model of a clicked animal. While
        /// it is set, the hold phase moves it instead of the selected actor, and MouseUp sets it
        /// back to null.
        /// </summary>
        private GameObject model;
        /// <summary>
        /// Selected actor. A plain tap can leave it selected after release, which is what lets the
        /// next press detect a double press or start a tap-to-move.
        /// </summary>
        public Actor actor;
        public Animal animal;
        /// <summary>
        /// Node the dragged actor was last moved to, or the pressed node; the hold phase only
        /// recomputes merge previews when the cursor enters a different node, and MouseUp falls
        /// back to it when the release point can't be used.
        /// </summary>
        private Node cacheNode;
        /// <summary>
        /// Actors taking part in the drop: the selected actor at index 0 followed by those found
        /// around its footprint; rebuilt on each node change during a drag.
        /// </summary>
        private List<Actor> actorList;
        /// <summary>
        /// Scratch lists for the scatter step in MouseUp; index i of cacheNodeList is the node
        /// reserved for index i of cacheActorList.
        /// </summary>
        private List<Actor> cacheActorList = new List<Actor>();
        private List<Node> cacheNodeList = new List<Node>();
        /// <summary>
        /// Screen position of the press, compared with the current cursor to detect a drag.
        /// </summary>
        private Vector2 startPos;

        /// <summary>
        /// Set when a press lands on an empty Normal node while an actor is still selected; the
        /// actor is then sent to that node on release, and the hold phase doesn't drag it.
        /// </summary>
        private bool move;
        /// <summary>
        /// Set once the cursor has moved more than 50 pixels from startPos, and stays set for the
        /// rest of the gesture; it suppresses tap handling on release.
        /// </summary>
        private bool drag;
        /// <summary>
        /// Set when the already selected actor is pressed again with ProductionIsEmpty true;
        /// MouseUp then calls DoubleClick instead of OnClick.
        /// </summary>
        private bool doubleClick;
        private bool inArea;
        /// <summary>
        /// True from an accepted press until MouseUp runs; it blocks new presses and gates both the
        /// hold and the release handling.
        /// </summary>
        private bool mouseDown;
        
        /// <summary>
        /// Building pressed in the current gesture; MouseUp clicks it and sets it back to null.
        /// </summary>
        private StaticBuilding building;
        /// <summary>
        /// Building whose panel may still be open; it stays set across gestures so the panel can be
        /// closed when another building or an actor is chosen.
        /// </summary>
        private StaticBuilding lastBuilding;

        /// <summary>
        /// Every hit along the press ray, used only to choose among overlapping bubbles.
        /// </summary>
        private RaycastHit[] hits;
        private bool flag;
        private bool focusStatus;

        /// <summary>
        /// actorList must exist before the first drag, because the hold phase and MouseUp clear and
        /// fill it directly.
        /// </summary>
        public InputManager()
        {
            actorList = new List<Actor>();
        }

        /// <summary>
        /// Drops the current selection. The actor's highlight is closed before the reference is
        /// dropped, and the gesture flags go back to false; model, building, lastBuilding and
        /// actorList are left as they are.
        /// </summary>
        public void Clear()
        {
            if (actor != null)
            {
                // CloseSelect has to run while the reference is still held, since the next line
                // drops it.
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
        /// <summary>
        /// Runs the phases of a left-button gesture in order within one frame: press
        /// (GetMouseButtonDown), hold (GetMouseButton, which is also true on the press frame, so
        /// dragging can start at once) and release (GetMouseButtonUp).
        /// </summary>
        public void Update(float deltaTime)
        {
            // Leaving the screen ends the gesture. MouseUp runs before Clear so the dragged actor
            // is still set and gets placed or sent back; in the other order, Clear would null the
            // actor first and placement would be skipped.
            if (Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width ||
                Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height)
            {
                MouseUp();
                Clear();
                return;
            }
            // Presses over UI elements known to the EventSystem are ignored, and so is any press
            // while a gesture is still open.
            if (!EventSystem.current.IsPointerOverGameObject() && !mouseDown)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    mouseDown = true;
                    focusStatus = false;
                        // Only colliders within 100 units along the cursor ray count. A miss
                        // leaves mouseDown set without updating startPos or drag.
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                            {
                                // When DirectionManager refuses the point, Clear also resets
                                // mouseDown, so the press is dropped and a later one can be taken.
                                if (!DirectionManager.CurrentInstance.CanMouseDown(hit.point))
                                {
                                    Clear();
                                    return;
                                }
                                // Objects carrying ThingCom are handled by kind: a live Actor, a
                                // building, an Animal, a bubble or an unlock label, and anything
                                // else opens the info panel. A destroyed Actor fails the first
                                // test and falls through to the later ones.
                                if (hit.collider != null && hit.collider.GetComponent<ThingCom>() != null)
                                {
                                    if (hit.collider.GetComponent<ThingCom>().actor is Actor && !hit.collider.GetComponent<ThingCom>().actor.destory)
                                    {
                                        // A flying actor gets its flying highlight here. An actor
                                        // picked this way skips the node-based click handling
                                        // below.
                                        actor = hit.collider.GetComponent<ThingCom>().actor as Actor;
                                        if (actor.actorState == ActorState.Fly)
                                        {
                                            actor.ShowSelectFly();
                                        }
                                    }
                                    else if (hit.collider.GetComponent<ThingCom_Building>() != null)
                                    {
                                        // The previous building's panel is closed only when a
                                        // different building is pressed; pressing the same one
                                        // again leaves it to the release step.
                                        if (lastBuilding != null && 
                                            lastBuilding != hit.collider.GetComponent<ThingCom_Building>().actor as StaticBuilding)
                                            lastBuilding.model.GetComponent<ThingCom_Building>().Close();
                                        // Both fields point to the new building: building is
                                        // consumed on release, while lastBuilding stays for later
                                        // closing.
                                        building = lastBuilding = hit.collider.GetComponent<ThingCom_Building>().actor as StaticBuilding; 
                                    }
                                    else if (hit.collider.GetComponent<ThingCom>().actor is Animal)
                                    {
                                        // Only one animal is highlighted at a time. Its model also
                                        // becomes the dragged object, so the hold phase moves the
                                        // animal.
                                        if (animal != null)
                                            animal.CloseSelect();
                                        animal = hit.collider.GetComponent<ThingCom>().actor as Animal;
                                        model = hit.collider.GetComponent<ThingCom>().actor.model;
                                        // The animal's Click runs on press, not on release, so it
                                        // fires even if the gesture turns into a drag.
                                        animal.Click();
                                    }
                                    else if (hit.collider.GetComponent<ThingCom_Bubble>() != null)
                                    {
                                        // Bubbles can overlap, so every hit along the ray is
                                        // collected and the bubble with the lowest world y is
                                        // taken. For example, bubbles at y 2.0 and 1.5 yield the
                                        // one at 1.5.
                                        hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 100);
                                        model = hits.Where(x => x.collider.GetComponent<ThingCom_Bubble>() != null)
                                            .Select(x => x.collider.gameObject).OrderBy(x => x.transform.position.y).FirstOrDefault();

                                        // A bubble flagged localPos is detached when picked up:
                                        // the flag is cleared and the bubble is removed from the
                                        // bubbles list of the main-map node at its position. The
                                        // same detach runs on a tap release.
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
                                    // A collider named "Button" counts as a double press on the
                                    // actor of the node under its parent. The code then still goes
                                    // on to the ordinary node handling for the hit point.
                                    if (hit.collider != null && hit.collider.name.Equals("Button") && hit.collider.transform.parent != null)
                                    {
                                        var nodeTouch = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.collider.transform.parent.position);
                                        if (nodeTouch.actor != null)
                                        {
                                            nodeTouch.actor.DoubleClick();
                                        }
                                    }
                                    // Without ThingCom, the hit point is mapped to a node of the
                                    // current map; a point off the grid gives null and closes the
                                    // info panel.
                                    var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                                    if (node != null)
                                    {
                                        // On a Normal node any previous highlight is closed, but
                                        // the actor reference is kept until the decision below,
                                        // which compares the old and new actor to detect a double
                                        // press.
                                        if (node.nodeState == NodeState.Normal)
                                        {
                                            if (actor != null)
                                                actor.CloseSelect();
                                            if (animal != null)
                                                animal.CloseSelect();

                                            // cacheNode starts at the pressed node, so the drag
                                            // preview only begins on entering a different node,
                                            // and a failed drop can fall back to this one.
                                            cacheNode = node;
                                            if (node.actor != null && !node.actor.destory)
                                            {
                                                var lastActor = actor;
                                                actor = node.actor;
                                                // Example: tapping actor A, releasing, then tapping
                                                // A again with an empty production sets doubleClick.
                                                // Tapping B after A, or A with production pending,
                                                // calls Click instead.
                                                if (lastActor != null && lastActor == actor && actor.actorSpawn.ProductionIsEmpty)
                                                {
                                                    doubleClick = true;
                                                }
                                                else
                                                    actor.Click();
                                                // SetLastPos records where the actor stands now;
                                                // MouseUp sends it back there when a drop fails or
                                                // the bubble store is full.
                                                actor.PlayAni("Actor_Q");
                                                actor.SetLastPos();
                                            }
                                            else
                                            {
                                                // Pressing an empty Normal node with an actor still
                                                // selected starts a tap-to-move to this node.
                                                if (actor != null)
                                                    move = true;
                                            }
                                        }
                                        else
                                        {
                                            // Non-Normal nodes only react when their actor needs
                                            // sun, and even then not when the node is Occupied.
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
                                // Recorded for every hit, whatever branch ran, so the 50-pixel
                                // drag threshold is measured from this press.
                                startPos = Input.mousePosition;
                                drag = false;
                            }
                }
            }
            

            // Hold phase: runs on every frame the button stays down after an accepted press,
            // including the press frame.
            if (mouseDown && Input.GetMouseButton(0))
            {
                // A free object (a bubble or a clicked animal's model) is dragged instead of the
                // selected actor.
                if (model != null)
                {
                    
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        // bubble
                        if(model.name.StartsWith("Bubble"))
                        {
                            // Assigning the Vector2 cast sets z to 0, keeping the object on the 2D
                            // plane; bubbles follow the cursor wherever the ray hits.
                            model.transform.position = (Vector2)hit.point;
                        }
                        else
                        {
                            var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                            if (node != null)
                            {
                                // Other models only follow onto nodes that are movable and Normal,
                                // or flagged onlyMove; elsewhere they stay where they last were.
                                if ((node.canMove && node.nodeState == NodeState.Normal)||node.onlyMove)
                                {
                                    model.transform.position = (Vector2)hit.point;
                                }
                            }
                        }
                        
                        // Example: with the press at (100,100), a cursor at (130,140) is exactly
                        // 50 pixels away and doesn't count; at (131,140) the distance is about
                        // 50.8 and drag is set.
                        if (Vector2.Distance(startPos, Input.mousePosition) > 50)
                        {
                            drag = true;
                        }
                    }

                    // Runs on every held frame, even when the ray missed, with the raw cursor
                    // position.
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
                            // Once drag is set it sticks, so later frames skip the distance check.
                            drag = true;
                            // A flying actor simply follows the cursor. Each frame, every actor on
                            // the current map (non-bag actors on the main map, bag actors on the
                            // bag map) and every animal is returned to its rest state.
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
                                        // Find("Model") expects each actor's model to have a child
                                        // named Model carrying an Animator; the same lookup recurs
                                        // in every reset loop below.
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
                                // A grounded actor snaps to grid nodes instead of following the
                                // cursor directly.
                                var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                                if (node != null)
                                {
                                    if (node.nodeState == NodeState.Normal)
                                    {
                                        // On a Normal node, every idle, unlocked, uncarried actor
                                        // on the current map with the same config as the dragged
                                        // one is highlighted as a merge candidate.
                                        List<Actor> sameActors = new List<Actor>();
                                        if(GlobalMapManager.CurrentInstance.IsMainMap)
                                        {
                                            sameActors = ActorManager.CurrentInstance.Actors.Where(x => !x.beCarry && !x.isLock && !x.bag && x.config == actor.config).ToList();
                                        }else if (GlobalMapManager.CurrentInstance.IsBagMap)
                                        {
                                            sameActors = ActorManager.CurrentInstance.Actors.Where(x => !x.beCarry && !x.isLock && x.bag && x.config == actor.config).ToList();
                                        }

                                        for(int i = 0; i < sameActors.Count; i++)
                                        {
                                            if (sameActors[i].actorState == ActorState.Idle)
                                                sameActors[i].ShowSelect();
                                        }
                                    }
                                    // 无效移动、合体
                                    if (node != null && CanMoveModel(node,actor.GetConfig<ActorConfig>().size) && cacheNode != node)
                                    {
                                        // The rest of the preview runs only when the cursor enters
                                        // a node the actor may move onto (CanMoveModel ignores
                                        // occupants) that differs from cacheNode, so it is done
                                        // once per node change, not every frame.
                                        actor.SetTarget(node.position, false);
                                        GameCameraManager.CurrentInstance.KeepInCamera(Input.mousePosition);

                                        cacheNode = node;
                                        // actorList is rebuilt from scratch for each new node.
                                        actorList.Clear();
                                        // Before recomputing, actors on the current map are
                                        // returned to rest. On the main map the Idle flag is set
                                        // only for unlocked actors; on the bag map it is set for
                                        // all bag actors.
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
                                            // With dragCombineToggle on, FindActorList collects
                                            // actors around every cell of the footprint. For
                                            // example, a 2x1 actor at node (3,5) searches from
                                            // (3,5) and (4,5).
                                            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                            {
                                                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                {
                                                    var areaNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                                                    actorList.AddRange(GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindActorList(areaNode,actor,true));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With the toggle off, only cells holding an actor on
                                            // a Normal node matter. A different, unlocked,
                                            // uncarried actor of the same config pulls in
                                            // FindActorList from the anchor node; any other
                                            // occupant is added alone.
                                            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                            {
                                                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                {
                                                    var areaNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                                                    if (areaNode != null && areaNode.actor!=null && areaNode.nodeState == NodeState.Normal)
                                                    {
                                                        if(areaNode.actor!=actor && !areaNode.actor.isLock && !areaNode.actor.beCarry && areaNode.actor.config == actor.config)
                                                        {
                                                            actorList.AddRange(GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindActorList(node, actor, false));
                                                        }    
                                                        else
                                                            actorList.Add(areaNode.actor);
                                                    }
                                                }
                                            }
                                        }

                                        // The dragged actor goes to index 0, then duplicates from
                                        // overlapping searches and nulls are dropped. Distinct
                                        // keeps first occurrences in order, so the dragged actor
                                        // stays at index 0.
                                        actorList.Insert(0, actor);
                                            actorList = actorList.Distinct().Where(x => x != null).ToList();

                                        // A preview appears only when something besides the
                                        // dragged actor was found; otherwise the combine count
                                        // panel is closed.
                                        if (actorList.Count > 1)
                                        {
                                            // linkActors are the live, uncarried, unlocked actors
                                            // sharing the dragged actor's config, in actorList
                                            // order.
                                            List<Actor> linkActors = actorList.Where(x => !x.destory && !x.beCarry && !x.isLock && x.config == actor.config).ToList();
                                            // Merging is previewed only on the main map, when the
                                            // count reaches CombineManager's LinkMinCount for that
                                            // count and the actor's config names a combine result.
                                            if (GlobalMapManager.CurrentInstance.IsMainMap && linkActors.Count >= CombineManager.Instance.LinkMinCount(linkActors.Count) && !String.IsNullOrEmpty(actorList[0].GetConfig<ActorConfig>().combine))
                                            {
                                                // Example with four linked actors: with the toggle
                                                // on, indices 1 to 3 play PingPang toward the node;
                                                // with it off, only 2 and 3 do. Index 0 is normally
                                                // the dragged actor.
                                                if (SettingManager.Instance.dragCombineToggle)
                                                {
                                                    for (int i = 1; i < linkActors.Count; i++)
                                                    {
                                                        linkActors[i].PingPang(node.position);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int i = 2; i < linkActors.Count; i++)
                                                    {
                                                        linkActors[i].PingPang(node.position);
                                                    }
                                                }
                                            }
                                            // The count panel appears from five linked actors up:
                                            // 5 shows it, 4 doesn't.
                                            if (linkActors.Count > 4)
                                            {
                                                UIManager.Instance.GetPanel<CombineCountPanel>().Show(linkActors.Count, node.position);
                                            }

                                            // squeezeActors are the other uncarried occupants of
                                            // Normal cells under the footprint, whatever their
                                            // config. Each live one has its Idle flag cleared and
                                            // JiYa called.
                                            List<Actor> squeezeActors = new List<Actor>();
                                            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                            {
                                                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                {
                                                    var areaNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                                                    if(areaNode!=null && areaNode.actor!=null && !areaNode.actor.beCarry && areaNode.actor != actor && areaNode.nodeState==NodeState.Normal)
                                                        squeezeActors.Add(areaNode.actor);
                                                }
                                            }
                                            foreach (var _actor in squeezeActors)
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
            // Release phase. MouseUp returns at once when no accepted press is open.
            if (Input.GetMouseButtonUp(0))
            {
                MouseUp();
 
            }
        }

        /// <summary>
        /// Finishes a gesture in a fixed order: the free model, the buildings, the selected actor's
        /// drop, the animal, then tap or double-press handling for an actor still selected, and
        /// finally the per-gesture flags. Several branches set actor to null so later steps skip
        /// it.
        /// </summary>
        private void MouseUp()
        {
            // The guard means repeated calls (leaving the screen, a focus change, the button
            // release) finish a gesture only once.
            if (mouseDown)
            {
                mouseDown = false;
                focusStatus = false;
                UIManager.Instance.GetPanel<CombineCountPanel>().Close();
                if (model != null)
                {
                    
                    // A bubble released without dragging counts as a tap and is clicked; a dragged
                    // bubble is simply left where it is.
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
                    // Clearing model here also ends the dragging of an animal's model.
                    model = null;
                }

                // With a building pressed in this gesture and an actor still selected from before,
                // the actor is deselected. When an actor was involved without a double press, the
                // last building's panel is closed and forgotten. A building pressed now gets its
                // Click and is consumed.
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
                    // Locked or destroyed actors skip placement entirely and go straight to the
                    // later checks.
                    if (!actor.destory && !actor.isLock)
                    {
                        if (actor.actorState == ActorState.Fly)
                        {
                            // A flying actor loses its hand indicator on every release, dragged or
                            // not.
                            actor.CloseSelectHand();
                        }
                        // A flying actor released without dragging is dropped to the grid: all
                        // current-map actors and animals are reset, then it lands on the first
                        // node FindNearNodes returns around the last raycast point.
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
                                // hit is not cast again here; it holds the point from the most
                                // recent raycast of the press or hold phase.
                                var dropNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                                var nodes = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindNearNodes(dropNode,1);
                                // With no nearby node returned, the drop is refused with the
                                // NoArea message and the actor is released from selection.
                                if (nodes.Count == 0)
                                {
                                    UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoArea"));
                                    actor = null;
                                    return;
                                }
                                // 设置初始位置
                                actor.SetIdle();
                                // After SetIdle, the actor is sent to its landing node and a light
                                // particle is attached at its model's origin; the return skips the
                                // rest of MouseUp for this release.
                                actor.SetTarget(nodes[0].position, true);
                            GameObject lightEffect = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/light");
                                lightEffect.transform.SetParent(actor.model.transform);
                                lightEffect.transform.localPosition = Vector3.zero;
                                actor = null;
                                return;
                        }
                        else
                        {
                            // placeNode is where the actor will be put; null at the end of this
                            // block means the drop failed.
                            Node placeNode = null;
                            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                            {
                                // The release point is cast again; if the ray misses, placeNode
                                // stays null and the actor goes back.
                                placeNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                                // 无法放置
                                if (placeNode == null || !CanPlaceModel(placeNode, actor.GetConfig<ActorConfig>().size))
                                {
                                    // If the release node can't take the whole footprint, the last
                                    // node reached during the drag (or the pressed node for a
                                    // tap-to-move) is tried instead.
                                    placeNode = cacheNode;
                                }
                                // 可以放置
                                if (placeNode != null)
                                {
                                    // A tap-to-move needs a fully free footprint. With
                                    // dragCombineToggle on, actors around the target are gathered
                                    // so the move can still merge.
                                    if (move)
                                    {
                                        // The list carried over from earlier is deduplicated
                                        // before neighbours are added.
                                        actorList = actorList.Distinct().Where(x => x != null).ToList();
                                        if (CanPlaceModel(placeNode, actor.GetConfig<ActorConfig>().size))
                                        {
                                            if (SettingManager.Instance.dragCombineToggle)
                                            {
                                                for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                                {
                                                    for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                    {
                                                        var areaNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(placeNode.x + i, placeNode.y + j);
                                                        actorList.AddRange(GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindActorList(areaNode, actor,true));
                                                    }
                                                }
                                            }
                                            


                                            actorList.Insert(0, actor);
                                            actorList = actorList.Distinct().Where(x => x != null).ToList();
                                        }
                                        else
                                        {
                                            // A blocked tap-to-move is cancelled and handled as a
                                            // failed drop.
                                            placeNode = null;
                                        }
                                    }
                                    else if (!CanMoveModel(placeNode, actor.GetConfig<ActorConfig>().size))
                                    {
                                        // A drag only needs Normal cells; occupants are dealt with
                                        // below by merging or scattering.
                                        placeNode = null;
                                    }
                                }
                            }
                            // 不可以放置
                            if (placeNode == null)
                            {
                                // A failed drop returns the actor to the position saved at press
                                // time, unless it is already on that node.
                                var node = actor.mapManager.astarPath.GetNode(actor.model.transform.position);
                                var nodeTarget = actor.mapManager.astarPath.GetNode(actor.lastPos);
                                if (node != nodeTarget)
                                    actor.SetTarget(actor.lastPos, true);
                            }
                            else
                            {
                                // 去除死亡单位
                                actorList = actorList.Where(x => !x.destory).ToList();
                                // Destroyed actors are removed first; an empty list leads to no
                                // placement at all.
                                if (actorList.Count > 0)
                                {
                                    // The old footprint is released before anything is placed, so
                                    // the actor's own former cells count as free.
                                    actor.ClearOccupy(actor.lastPos);
                                    if (actorList.Count > 1)
                                    {
                                        // 检查是否满仓
                                        // 合成，将actorList全部转变
                                        if (BubbleManager.CurrentInstance.IsFull)
                                        {
                                            // A multi-actor drop either merges or scatters; when
                                            // BubbleManager reports IsFull, neither happens and
                                            // the actor returns to lastPos.
                                            UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("Bubble Full"));
                                            actor.SetTarget(actor.lastPos, true);
                                        }
                                        else
                                        {
                                            // linkCount applies the same config, lock and carry
                                            // filter as the preview, and destroyed actors were
                                            // already removed above.
                                            int linkCount = actorList.Where(x => !x.beCarry && !x.isLock && x.config == actor.config).Count();
                                            // Merge conditions match the preview: main map only,
                                            // at least LinkMinCount linked actors, and a non-empty
                                            // combine result.
                                            if (GlobalMapManager.CurrentInstance.IsMainMap && linkCount >= CombineManager.Instance.LinkMinCount(linkCount) && !String.IsNullOrEmpty(actorList[0].GetConfig<ActorConfig>().combine))
                                            {
                                                // 开始合成
                                                CombineManager.Instance.SetCombine(actorList.Where(x => !x.beCarry && !x.isLock && x.config == actor.config).ToList(), placeNode);
                                            }
                                            else
                                            {
                                                // 存放在原地，然后生气气泡
                                                List<Actor> areaActors = new List<Actor>();
                                                // Otherwise the drop scatters. Every live, unlocked
                                                // occupant of a Normal cell under the footprint is
                                                // collected, with the dragged actor first; each then
                                                // has its old footprint freed and is given the
                                                // nearest free area around placeNode.
                                                for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
                                                {
                                                    for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                                                    {
                                                        var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(placeNode.x + i, placeNode.y + j);
                                                        if (node != null && node.actor != null && !node.actor.destory&&!node.actor.isLock && node.nodeState == NodeState.Normal)
                                                        {
                                                            areaActors.Add(node.actor);
                                                        }
                                                    }
                                                }
                                                // Distinct keeps the dragged actor at index 0 even
                                                // if it was also found under the footprint.
                                                areaActors.Insert(0, actor);
                                                areaActors = areaActors.Distinct().Where(x => x != null).ToList();
                                                for (int i = 0; i < areaActors.Count; i++)
                                                {
                                                    areaActors[i].ClearOccupy(areaActors[i].lastPos);
                                                }
                                                cacheActorList.Clear();
                                                cacheNodeList.Clear();
                                                if (!GlobalMapManager.CurrentInstance.IsMainMap)
                                                {
                                                    // Off the main map, larger footprints are placed
                                                    // first, e.g. a 2x2 (area 4) before a 1x1; on the
                                                    // main map the dragged actor stays first.
                                                    areaActors = areaActors.OrderByDescending(x => x.GetConfig<ActorConfig>().size.x * x.GetConfig<ActorConfig>().size.y).ToList();
                                                }
                                                for (int i = 0; i < areaActors.Count; i++)
                                                {
                                                    // Occupy is called inside this loop and undone only
                                                    // after it, so each FindNearNodeArea call runs while
                                                    // the spots already handed out are still marked
                                                    // occupied.
                                                    var node = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.FindNearNodeArea(placeNode, areaActors[i].GetConfig<ActorConfig>().size);
                                                    if (node == null)
                                                    {
                                                        // With no room found, a bubble of the same config is
                                                        // created within 0.1 units of placeNode and
                                                        // OnlyDestory is called on the actor.
                                                        BubbleManager.CurrentInstance.Creat(areaActors[i].config, placeNode.position + UnityEngine.Random.insideUnitCircle * 0.1f);
                                                        areaActors[i].OnlyDestory();
                                                    }
                                                    else
                                                    {
                                                        areaActors[i].PlayAni("Actor_Idle");
                                                        areaActors[i].SetTarget(node.position, true);
                                                        areaActors[i].Occupy(node.position);
                                                        cacheActorList.Add(areaActors[i]);
                                                        cacheNodeList.Add(node);
                                                    }
                                                }
                                                // The temporary reservations are released after all
                                                // targets have been chosen.
                                                for (int i = 0; i < cacheActorList.Count; i++)
                                                {
                                                    cacheActorList[i].ClearOccupy(cacheNodeList[i].position);
                                                }

                                            }

                                        }
                                    }
                                    else
                                    {
                                        // A drop involving only the dragged actor moves it
                                        // straight to placeNode.
                                        actor.SetTarget(placeNode.position, true);
                                    }
                                }

                                // A plain tap on a Normal node (no drag, move or double press)
                                // shows the actor's bubble.
                                if (!doubleClick && !drag && !move && !actor.destory)
                                {
                                    if(GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point).nodeState == NodeState.Normal)
                                        actor.ShowBubble();
                                }
                            }
                        }
                    }
                    // After a drag, a tap-to-move or the actor's destruction, releasing over a
                    // Normal node resets every current-map actor and ends the selection; releasing
                    // elsewhere keeps it for the checks below.
                    Node hitNode = null;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        hitNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                    }
                    if (hitNode != null && hitNode.nodeState == NodeState.Normal)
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
                            // click is cleared before the reference is dropped, since nothing else
                            // here reaches the actor afterwards.
                            actor.click = false;
                            actor = null;
                            cacheNode = null;
                            actorList.Clear();
                        }
                    }
                }
                // An animal stays selected after a plain tap; a drag, a move or its destruction,
                // released over a Normal node, deselects it and closes the info panel.
                if (animal != null)
                {
                    Node hitNode = null;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        hitNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                    }
                    if (hitNode != null && hitNode.nodeState == NodeState.Normal)
                    {
                        if (drag || move || animal.destory)
                        {
                            UIManager.Instance.GetPanel<GamePanel>().infoPanel.Close();
                            animal.CloseSelect();
                            animal = null;
                        }
                    }
                }

                // An actor still selected here gets its tap. DoubleClick ends the selection;
                // OnClick keeps it selected unless the actor is flying. Neither fires after a
                // drag.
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
                    Node hitNode = null;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        hitNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(hit.point);
                    }
                    // Releasing over a non-Normal node resets current-map actors; only on the main
                    // map is Clear also called, dropping the selection.
                    if (hitNode != null && hitNode.nodeState != NodeState.Normal)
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
                // Per-gesture flags are reset for the next press, while actor, animal and
                // cacheNode may survive into it.
                drag = false;
                move = false;
                doubleClick = false;
            }
        }

        /// <summary>
        /// Receives the application's focus state; on regaining focus, any open gesture is finished
        /// and the selection dropped, so a press left open while the window was unfocused gets
        /// closed.
        /// </summary>
        public void ApplicationFocus(bool focusStatus)
        {
            this.focusStatus = focusStatus;
            if(focusStatus)
            {
                MouseUp();
                Clear();
            }
        }

        /// <summary>
        /// True when every in-grid cell of the selected actor's footprint, starting at node and
        /// growing in +x and +y, is Normal and holds no other actor; cells off the grid (GetNode
        /// null) are skipped. Example: a 2x2 actor at (3,5) checks (3,5), (3,6), (4,5) and (4,6).
        /// </summary>
        private bool CanPlaceModel(Node node,Vector2Int size)
        {
            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
            {
                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                {
                    var areaNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                    if (areaNode != null)
                    {
                        // && binds tighter than ||, so this fails on a cell holding another actor
                        // or on any non-Normal cell.
                        if (areaNode.actor != null && !areaNode.actor.Equals(actor) || areaNode.nodeState != NodeState.Normal)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Like CanPlaceModel, but occupants don't matter: only every in-grid footprint cell being
        /// Normal counts, so a drag may pass over other actors to merge or squeeze them.
        /// </summary>
        private bool CanMoveModel(Node node, Vector2Int size)
        {
            for (int i = 0; i < actor.GetConfig<ActorConfig>().size.x; i++)
            {
                for (int j = 0; j < actor.GetConfig<ActorConfig>().size.y; j++)
                {
                    var areaNode = GlobalMapManager.CurrentInstance.CurMapManager.astarPath.GetNode(node.x + i, node.y + j);
                    if (areaNode != null)
                    {
                        if (areaNode.nodeState != NodeState.Normal)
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

        /// <summary>
        /// Drops the selection before the base class's Destroy runs.
        /// </summary>
        public override void Destroy()
        {
            Clear();
            base.Destroy();
        }
    }
}
