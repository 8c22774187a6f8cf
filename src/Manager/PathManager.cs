/*
 * Moves one animal's model toward a target along a path from the main map's A* grid and reports
 * arrival. SetTarget records the goal; Update computes the path on its next call and moves the
 * model a speed-scaled step per frame through the waypoints; IsEnd reports arrival once. Serialize
 * stores the movement state, and CrossReference relies on the element that Serialize kept.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

namespace Valvara.Manager
{
    public class PathManager
    {

        private Animal actor;
        private float minDis;
        private XmlElement rootNode;
        private PathState state;
        //当前目标
        private Vector3 curTarget;
        private Vector3 curRot;
        private int targetLayer;
        private bool needAstar;
        private List<Vector3> path;
        private UseElevatorState useElevatorState;
        private float speed;
        public PathManager(Animal actor)
        {
            this.actor = actor;
        }

        /// <summary>
        /// Within minDis the move ends at once by setting End.
        /// </summary>
        bool NearTarget(Target target)
        {
            if (Vector3.Distance(actor.model.transform.position, target.GetPos(actor.model.transform.position)) <= minDis)
            {
                state = PathState.End;
                return true;
            }
            return false;
        }

        //寻找目标
        public void SetTarget(Target target, float speed)
        {
            // Already within 0.1 of the target, the move ends as arrived without replacing the
            // current path or speed.
            minDis = 0.1f;
            if (NearTarget(target))
            {
                return;
            }
            this.state = PathState.Work;
            this.path = null;
            // The path is not computed here; Update does it on its next call.
            this.needAstar = true;
            this.speed = speed;
            curTarget = target.GetPos(actor.model.transform.position);
            curRot = target.GetRot(actor.model.transform.position, actor.model.transform.eulerAngles);
        }



        private void CalculatePath()
        {
            path = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.GetPath(actor.model.transform.position, curTarget);
        }

        /// <summary>
        /// Reading consumes arrival: the first read after End returns true and sets Idea, and later
        /// reads return false.
        /// </summary>
        public bool IsEnd
        {
            get
            {
                if (state == PathState.End)
                {
                    state = PathState.Idea;
                    return true;
                }
                return false;
            }
        }

        public void CancelMove()
        {
            state = PathState.Idea;
        }

        public void Update(float deltaTime)
        {
            // Runs before the idle check, so a pending path is computed even after CancelMove.
            if (needAstar)
            {
                needAstar = false;
                CalculatePath();
            }
            if (state == PathState.Idea || state == PathState.End)
            {
                return;
            }
            // Step length this frame; with speed 2 and deltaTime 0.05 it is 0.1, and the model
            // snaps to the final target once it is no farther than that.
            float dis = deltaTime * speed;
            if (Vector3.Distance(actor.model.transform.position, curTarget) > dis)
            {
                if (path != null && path.Count > 0)
                {
                    if (Vector3.Distance(actor.model.transform.position, path[0]) > dis)
                    {
                        Vector3 dir = Vector3.Normalize(path[0] - actor.model.transform.position);
                        actor.model.transform.position += dir * deltaTime * speed;
                        // The model's X scale turns it to face along the walk direction; on
                        // arrival the sign of curRot.x sets it instead.
                        actor.model.transform.Find("Model").localScale = new Vector3(1 * -Mathf.Sign(dir.x), 1, 1);
                        actor.PlayAni("animal_walk");
                    }
                    else
                    {
                        // A waypoint within one step is snapped to and dropped, with no further
                        // move this frame. With no waypoints left and the target still far away,
                        // the model stays where it is.
                        actor.model.transform.position = path[0];
                        path.RemoveAt(0);
                    }
                }
            }
            else
            {
                actor.model.transform.position = curTarget;
                actor.model.transform.Find("Model").localScale = new Vector3(1 * Mathf.Sign(curRot.x), 1, 1);
                state = PathState.End;
            }
        }

        private void OpenDoor(Vector3 pos)
        {
        }

        public void Serialize(XmlElement rootNode)
        {
            this.rootNode = rootNode;
            Scribe.SerializeEnum(rootNode, "state", ref state);
            Scribe.SerializeVector3(rootNode, "curTarget", ref curTarget);
            Scribe.SerializeInt(rootNode, "targetLayer", ref targetLayer);
            Scribe.SerializeBool(rootNode, "needAstar", ref needAstar);
            Scribe.SerializeFloat(rootNode, "speed", ref speed);
            // A null path is saved as no attribute and loaded only when the attribute exists, so
            // it comes back null.
            if (Scribe.mode == LoadSaveMode.Save)
            {
                if (path != null)
                {
                    Scribe.SerializeVector3List(rootNode, "path", ref path);
                }
            }
            else if (rootNode.HasAttribute("path"))
            {
                Scribe.SerializeVector3List(rootNode, "path", ref path);
            }
            Scribe.SerializeEnum(rootNode, "useElevatorState", ref useElevatorState);
        }

        //跨节点引用
        public void CrossReference()
        {
            // Uses the element stored by Serialize, which must run first.
            if (rootNode.HasAttribute("elevator"))
            {
                int elevator = 0;
                Scribe.SerializeInt(rootNode, "elevator", ref elevator);
            }
        }
    }
}
