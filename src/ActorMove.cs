/*
 * Moves an owning model from a start point to a target by linear interpolation over about 0.1 of
 * accumulated deltaTime. When asked to place, it then settles the model on the nearest free map
 * area for its size, or turns it into a bubble if there is none. SetTarget starts a move, Update
 * advances it each frame, and Complete ends it, sometimes chaining a second short move to the
 * found node. Serialize writes the move state.
 */
using UnityEngine;
using System.Xml;

namespace Valvara
{
    /// <summary>
    /// 组件：移动
    /// </summary>
    public class ActorMove
    {
        /// <summary>
        /// 所有者
        /// </summary>
        private Model actor;

        private Vector2 startPos;
        public Vector2 targetPos;
        public bool move;
        private bool place;
        private float moveTime;
        private float waitTime;

        public ActorMove(Model actor)
        {
            this.actor = actor;
        }
        public void SetTarget(Vector2 position, bool place)
        {
            this.move = true;
            this.place = place;
            this.moveTime = 0f;
            this.startPos = actor.model.transform.position;
            this.targetPos = position;
        }
        public void SetTarget(Vector2 startPos, Vector2 targetPos, bool place)
        {
            this.move = true;
            this.place = place;
            this.moveTime = 0f;
            this.startPos = startPos;
            this.targetPos = targetPos;
        }
        public void Update(float deltaTime)
        {
            if(waitTime > 0f)
            {
                waitTime -= deltaTime;
                return;
            }
            if (this.move)
            {
                //小于0.1距离直接移动完成
                if (Vector3.Distance(startPos, targetPos) < 0.1f)
                {
                    this.Complete();
                }
                else if (this.moveTime < 0.1f)
                {
                    this.moveTime += deltaTime * 1f;
                }
                else
                {
                    this.Complete();
                }
                // After Complete, moveTime is 0.1, so this lands exactly on targetPos. If Complete
                // chained a follow-up move, moveTime is 0 and this puts the model at that move's
                // start, the old target.
                actor.model.transform.position = Vector2.Lerp(startPos, targetPos, this.moveTime / 0.1f);
            }
        }
        private void Complete()
        {
            this.moveTime = 0.1f;
            this.move = false;
            //可占用则占用
            if (this.place)
            {
                // Searches for the nearest free area that fits the actor's size around the target.
                // If none exists, the actor becomes a bubble of its config at the target and is
                // removed through OnlyDestory.
                AstarClass.Node node = (actor as Actor).mapManager.astarPath.FindNearNodeArea(targetPos, actor.GetConfig<ActorConfig>().size);
                if(node == null)
                {            
                    Manager.TransientSingleton<Manager.BubbleManager>.CurrentInstance.Creat(actor.config, targetPos);
                    (actor as Actor).OnlyDestory();
                    return;
                }
                // If the found node is within 0.1, the model snaps to it and occupies it.
                // Otherwise a second move slides from the old target to the node with place still
                // set, so its Complete repeats this search from there.
                if (Vector3.Distance(targetPos, node.position) < 0.1f)
                {
                    actor.model.transform.position = node.position;
                    (actor as Actor).Occupy();
                }else
                {
                    SetTarget(targetPos, node.position, place);
                }
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            Manager.Scribe.SerializeVector2(rootNode, "startPos", ref startPos);
            Manager.Scribe.SerializeVector2(rootNode, "targetPos", ref targetPos);
            Manager.Scribe.SerializeBool(rootNode, "move", ref move);
            Manager.Scribe.SerializeFloat(rootNode, "moveTime", ref moveTime);
        }
    }
}
