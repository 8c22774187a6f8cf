/*
 * Picks a walkable grid cell next to an actor, choosing the cell nearest the caller's position.
 * GetPos finds the cell once and keeps it by clearing needRefreshPos. GetRot derives a direction
 * from that cell, so GetPos should run first. The actor reference is saved and then restored in
 * CrossReference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Valvara.Manager;

namespace Valvara
{
    public class Target_Actor:Target
    {
        public Actor actor;
        private TargetType targetType;

        public Target_Actor()
        {
            
        }
        /// <summary>
        /// actor is null if the model is not an Actor.
        /// </summary>
        public Target_Actor(Model model,TargetType targetType):base(model)
        {
            actor = model as Actor;
            this.targetType = targetType;
        }
        public override Vector3 GetPos(Vector3 playerPos)
        {
            if (needRefreshPos)
            {
                 needRefreshPos = false;
                 switch (targetType)
                 {
                     // Scans (size.x + 1) × (size.y + 1) cells starting at the actor's own node.
                     // For example, node (5,5) with size 2×1 covers x 5..7 and y 5..6, which is
                     // six cells.
                     case TargetType.HalfAround:
                         pos = actor.model.transform.position;
                         var nodes=new List<AstarClass.Node>();
                         var node= actor.mapManager.astarPath.GetNode(actor.GetPos);
                         var size= actor.GetConfig<ActorConfig>().size;
                         var origin = Vector2Int.zero;
                         origin = new Vector2Int(node.x , node.y);
        
                         for (int i = origin.x; i < origin.x+size.x+1; i++)
                         {
                             for (int j = origin.y; j < origin.y + size.y+1; j++)
                             {
                                 var node2=  actor.mapManager.astarPath.GetNode(i, j);
                                 if (node2!=null)
                                 {
                                     // Only Normal and DirMask cells count as places to stand.
                                     if (node2.nodeState == AstarClass.NodeState.Normal || node2.nodeState == AstarClass.NodeState.DirMask)
                                     {
                                         nodes.Add(node2);
                                     }
                                  
                                 }
                             }
                         }
                         // The cell nearest the caller wins; if no cell is usable, the actor's
                         // transform position set above is kept.
                         var near = nodes.OrderBy(x => Vector3.Distance(playerPos, x.position)).FirstOrDefault();
                         if (near != null)
                         {
                             this.pos = near.position;
                         }

                         break;
                     // Walks the one-cell ring around the footprint. Node (5,5) with size 2×1
                     // gives corner (4,4), rows y 4 and y 6 for x 4..7, and columns x 4 and x 7
                     // for y 5: ten cells in all.
                     case TargetType.Around:
                         pos = actor.model.transform.position;
                         var nodes2=new List<AstarClass.Node>();
                         var actorNode= actor.mapManager.astarPath.GetNode(actor.GetPos);
                         var size2= actor.GetConfig<ActorConfig>().size;
                         var pos2 = Vector2Int.zero;
                         pos2 = new Vector2Int(actorNode.x-1, actorNode.y-1);

                         for (int i = pos2.x; i < pos2.x +size2.x+2; i++)
                         {
                             var node2 = actor.mapManager.astarPath.GetNode(i, pos2.y);
                             if (node2 != null)
                             {
                                 if (node2.nodeState == AstarClass.NodeState.Normal || node2.nodeState == AstarClass.NodeState.DirMask)
                                 {
                                     nodes2.Add(node2);
                                 }
                             }
                             
                             var node3 = actor.mapManager.astarPath.GetNode(i, pos2.y+size2.y+2-1);
                             if (node3 != null)
                             {
                                 if (node3.nodeState == AstarClass.NodeState.Normal || node3.nodeState == AstarClass.NodeState.DirMask)
                                 {
                                     nodes2.Add(node3);
                                 }
                             }
                         }
                         // The side columns skip the corner cells, which the rows already took.
                         for (int i = pos2.y+1; i < pos2.y+size2.y+2; i++)
                         {
                             var node2 = actor.mapManager.astarPath.GetNode(pos2.x, i);
                             if (node2 != null)
                             {
                                 if (node2.nodeState == AstarClass.NodeState.Normal || node2.nodeState == AstarClass.NodeState.DirMask)
                                 {
                                     nodes2.Add(node2);
                                 }
                             }
                             
                             var node3 = actor.mapManager.astarPath.GetNode(pos2.x+size2.x+2-1, i);
                             if (node3 != null)
                             {
                                 if (node3.nodeState == AstarClass.NodeState.Normal || node3.nodeState == AstarClass.NodeState.DirMask)
                                 {
                                     nodes2.Add(node3);
                                 }
                             }
                         }

                         var near2=nodes2.OrderBy(x =>
                         {
                             return Vector3.Distance(playerPos, x.position);
                         }).FirstOrDefault();
                         if (near2 != null)
                         {
                             this.pos = near2.position;
                         }
                         break;
                     default:
                         // Any other type uses the actor's own position.
                         pos = actor.model.transform.position;
                         break;
                 }
            }

            return pos;
        }

        public override Vector3 GetRot(Vector3 startPos,Vector3 startRot)
        {
            if (needRefreshRot)
            {
                needRefreshRot = false;
                // The rotation is a direction vector from the actor to the chosen spot, not an
                // angle, and like the position it is worked out once.
                rot = pos - actor.model.transform.position;
            }
            return rot;
        }
        public override void Serialize(XmlElement rootNode)
        {
            base.Serialize(rootNode);
            Scribe.SerializeThing(rootNode, "actor", ref actor);
            Scribe.SerializeEnum(rootNode, "targetType", ref targetType);
        }

        public override void CrossReference()
        {
            base.CrossReference();
            Scribe.SerializeThing(rootNode, "actor", ref actor);
        }
    }
}
