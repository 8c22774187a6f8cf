/*
 * Runs a step-by-step guided sequence built from every DirectionConfig, in load order and tracked
 * by index. Play presents the current step: it shows the step panel, may invoke a method the step
 * names, masks the default map nodes, unmasks the one or two marked actors and positions a cursor.
 * Update animates that cursor each frame. The Next and KeyNext overloads advance only when the
 * caller's key, use type or actor matches the current step, and the final advance clears every
 * mask and re-enables panel controls. CanWeather, CanMouseDown and CanMouseUp let other code
 * restrict input during a limiting step, and Serialize keeps the index across saves.
 */
using System;
using System.Linq;
using System.Xml;
using UnityEngine;
using Valvara.UI;
using Valvara.Util;
using Random = UnityEngine.Random;

namespace Valvara.Manager;

public class DirectionManager : TransientSingleton<DirectionManager>
{
    private GameObject directionStepGrid;
    private GameObject dirCursor;

    /// <summary>
    /// Filled once by Init; index walks through it, and an index at or past Count means the
    /// sequence is finished.
    /// </summary>
    private System.Collections.Generic.List<DirectionConfig> list = new();
    private int index;
    /// <summary>
    /// Set by Play for steps that name a model: the matching actors standing on default nodes,
    /// addressed by the step's index0 and index1.
    /// </summary>
    private System.Collections.Generic.List<Actor> actors;
    private float waitTime;
    private bool wait;
    /// <summary>
    /// Seconds since the current step was played, which drives the cursor animation.
    /// </summary>
    private float time;
    public bool newClick;

    private Vector3 pos1;
    private Vector3 pos2;
    private RaycastHit hit;

    public void Init()
    {
        Debug.Log("jiaochengchushihua");
        foreach(var config in DefDatabase<DirectionConfig>.AllDefs)
        {
            list.Add(config);
        }

        directionStepGrid = GameObject.Find("DirectionStep");
    }

    public void NewGame()
    {
        Debug.Log("xinyouxi");
        newClick = true;
        SettingManager.Instance.SetFiveToggle(false);
        index = 0;
    }

    /// <summary>
    /// Valid only while index is below list.Count.
    /// </summary>
    public DirectionConfig CurDir => list[index];

    public void Play()
    {
        Debug.Log("kaishijiaocheng");
        DirCursor.SetActive(false);
        Debug.Log(index + " " + list.Count);
        if(index >= list.Count)
        {
            return;
        }

        UIManager.Instance.GetPanel<DirectionPanel>().Show(list[index]);
        if(!string.IsNullOrEmpty(list[index].incident))
        {
            // The incident string must name a public parameterless instance method of this class,
            // which is then invoked by reflection.
            GetType().GetMethod(list[index].incident).Invoke(this, null);
        }

        // Every default node is masked first, and only the highlighted actors' nodes are unmasked
        // afterwards.
        foreach(var node in TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.defNodes)
        {
            node.nodeState = AstarClass.NodeState.DirMask;
            TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.SetNodeTile(node, node.nodeState);
        }

        foreach(var pawn in TransientSingleton<ActorManager>.CurrentInstance.Actors)
        {
            pawn.SetRenderer();
        }

        if(!string.IsNullOrEmpty(list[index].model))
        {
            actors = TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x =>
                x.GetConfig<ActorConfig>().id.Equals(list[index].model) && TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.defNodes.Contains(TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.GetNode(x.GetPosInt()))).ToList();
            for(var i = 0; i < actors.Count; i++)
            {
                // Only the actors at positions index0 and index1 of the filtered list are
                // highlighted.
                if(i != list[index].index0 && i != list[index].index1)
                {
                    continue;
                }

                AstarClass.Node node;
                // A moving actor is unmasked at its destination node rather than its current one.
                if(actors[i].actorMove.move)
                {
                    node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.GetNode(actors[i].actorMove.targetPos);
                }
                else
                {
                    node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.GetNode(actors[i].GetPosInt());
                }

                if(!TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.defNodes.Contains(node))
                {
                    continue;
                }

                node.nodeState = AstarClass.NodeState.Normal;
                TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.SetNodeTile(node, node.nodeState);
                actors[i].SetRenderer();
            }

            // The cursor appears only if at least one matching actor was found.
            DirCursor.SetActive(actors.Count > 0);
            if(list[index].index0 > -1 && list[index].index1 > -1)
            {
                // Equal indices mean a single actor, so the icon is hidden and the cursor bobs
                // over it. Different indices show the first actor's icon while the cursor slides
                // between the two.
                if(list[index].index0 == list[index].index1)
                {
                    DirCursor.transform.Find("Icon").gameObject.SetActive(false);
                }
                else
                {
                    DirCursor.transform.Find("Icon").gameObject.SetActive(true);
                    DirCursor.transform.Find("Icon").GetComponent<SpriteRenderer>().sprite = actors[0].GetConfig<ActorConfig>().Icon;
                }
            }

            time = 0;
        }

        if(!string.IsNullOrEmpty(list[index].useType))
        {
            switch(list[index].useType)
            {
                case "Unlock":
                    DirCursor.SetActive(true);
                    DirCursor.transform.Find("Icon").gameObject.SetActive(false);
                    TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.unlockGrid.GetChild(0).Find("UnlockLabel").gameObject.SetActive(true);
                    break;
                case "NeedSun":
                    DirCursor.SetActive(true);
                    DirCursor.transform.Find("Icon").gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            // Steps without a use type hide the unlock label that an "Unlock" step shows.
            TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.unlockGrid.GetChild(0).Find("UnlockLabel").gameObject.SetActive(false);
        }
    }

    public GameObject DirCursor
    {
        get
        {
            if(dirCursor == null)
            {
                // Created on first access and reused afterwards.
                dirCursor = ResourceUtil.Instantiate<GameObject>("Prefab/Util/dirCursor");
            }

            return dirCursor;
        }
    }

    public void TimePause()
    {
    }

    public void TimeContinue()
    {
    }

    public void Update(float deltaTime)
    {
        if(index >= list.Count)
        {
            return;
        }

        time += deltaTime;
        if(!string.IsNullOrEmpty(list[index].model) && list[index].index0 > -1 && list[index].index1 > -1)
        {
            if(list[index].index0 == list[index].index1)
            {
                var pos = actors[list[index].index0].GetPos;
                // PingPong over one second moves the cursor between the actor and 0.2 units above
                // it, on top of a constant 0.5 lift.
                DirCursor.transform.position = Vector3.Lerp(pos, pos + Vector3.up * 0.2f, Mathf.PingPong(time, 1)) + Vector3.up * 0.5f;
            }
            else
            {
                // time % 1 restarts the slide every second; for example, at time 2.25 the cursor
                // is a quarter of the way from the first actor to the second.
                DirCursor.transform.position = Vector3.Lerp(actors[list[index].index0].GetPos, actors[list[index].index1].GetPos, time % 1) + Vector3.up * 0.5f;
            }
        }

        // This runs after the actor case, so the unlock-label position wins when a step sets both
        // a model and a use type.
        if(!string.IsNullOrEmpty(list[index].useType))
        {
            switch(list[index].useType)
            {
                case "Unlock":
                case "NeedSun":
                    var position = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.unlockGrid.GetChild(0).Find("UnlockLabel").position;
                    DirCursor.transform.position = Vector3.Lerp(position, position + Vector3.up, Mathf.PingPong(time, 1)) + Vector3.up * 0.5f;
                    break;
            }
        }
    }

    public void KeyNext(string key)
    {
        if(index >= list.Count || string.IsNullOrEmpty(list[index].key) || !list[index].key.Equals(key))
        {
            return;
        }

        Next();
    }

    public void Next(string useType)
    {
        if(index >= list.Count || string.IsNullOrEmpty(list[index].useType) || !list[index].useType.Equals(useType))
        {
            return;
        }

        Next();
    }

    public void Next(ActorConfig actorConfig, string useType)
    {
        // Advances only when the current step's model equals the actor config's id and its use
        // type equals the given one; any other call is ignored.
        if(index >= list.Count || string.IsNullOrEmpty(list[index].model) || !list[index].model.Equals(actorConfig.id) || string.IsNullOrEmpty(list[index].useType) || !list[index].useType.Equals(useType))
        {
            return;
        }

        Next();
    }

    public void Next()
    {
        // Leaving the last step lifts the mask from every node in the whole grid, not just default
        // nodes, and re-enables the Selectable components of every panel.
        if(index + 1 == list.Count)
        {
            var nodes = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.Nodes;
            var upperBound1 = nodes.GetUpperBound(0);
            var upperBound2 = nodes.GetUpperBound(1);
            for(var i = nodes.GetLowerBound(0); i <= upperBound1; i++)
            {
                for(var j = nodes.GetLowerBound(1); j <= upperBound2; j++)
                {
                    var node = nodes[i, j];
                    if(node.nodeState == AstarClass.NodeState.DirMask)
                    {
                        node.nodeState = AstarClass.NodeState.Normal;
                        TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.SetNodeTile(node, node.nodeState);
                    }
                }
            }

            foreach(var pawn in TransientSingleton<ActorManager>.CurrentInstance.Actors)
            {
                pawn.SetRenderer();
            }

            foreach(var panel in UIManager.Instance.panels)
            {
                if(panel.Equals(this))
                {
                    continue;
                }

                var componentsInChildren = panel.GetComponentsInChildren<UnityEngine.UI.Selectable>();
                var count = componentsInChildren.Length;
                for(var k = 0; k < count; k++)
                {
                    componentsInChildren[k].enabled = true;
                }
            }
        }

        index++;
        // When the sequence has ended, Play hides the cursor and returns at once.
        Play();
    }

    public void DirComplete()
    {
        Destroy();
        // Tears this manager down through Destroy before switching the game to the title state.
        GameManager.Instance.SetState(new GameStateTitle());
    }

    /// <summary>
    /// True once the sequence is over or when the current step does not set limitUnlock.
    /// </summary>
    public bool CanWeather => index >= list.Count || !list[index].limitUnlock;

    public bool CanMouseDown(Vector3 point)
    {
        if(CanWeather)
        {
            return true;
        }

        if(string.IsNullOrEmpty(list[index].model))
        {
            return true;
        }

        var node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.GetNode(point);
        // During a limiting step with a model, a press counts only on the node holding the first
        // highlighted actor.
        return node.actor != null && node.actor == actors[list[index].index0];
    }

    public bool CanMouseUp()
    {
        if(CanWeather)
        {
            return true;
        }

        if(string.IsNullOrEmpty(list[index].model))
        {
            return true;
        }

        // Raycasts up to 100 units from the mouse. A miss allows the release; otherwise the
        // release must land on the second highlighted actor.
        if(!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100.0f))
        {
            return true;
        }

        var node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.GetNode(hit.point);
        return node.actor != null && node.actor == actors[list[index].index1];
    }

    public void Serialize(XmlElement rootNode)
    {
        Scribe.SerializeInt(rootNode, "index", ref index);
        Scribe.SerializeBool(rootNode, "newClick", ref newClick);
        // Runs on both save and load, forcing the five-link setting off while the index is below
        // five.
        if(index < 5)
        {
            SettingManager.Instance.SetFiveToggle(false);
        }
    }
}
