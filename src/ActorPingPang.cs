/*
 * Makes an owner's inner Model child bob back and forth toward a target point while the root stays
 * where it is. The child's Animator stays off for the whole time; StopPingPang turns it back on
 * and recentres the child.
 */
using UnityEngine;

namespace Valvara
{
    /// <summary>
    /// 组件：来回运动
    /// </summary>
    public class ActorPingPang
    {
        /// <summary>
        /// 所有者
        /// </summary>
        private Model actor;

        private Vector2 targetPos;

        private bool move;

        private float moveTime;

        public ActorPingPang(Model actor)
        {
            this.actor = actor;
        }
        /// <summary>
        /// 设置目标
        /// </summary>
        /// <param name="position"></param>
        public void SetTarget(Vector2 position)
        {
            this.move = true;
            //来回时间
            this.moveTime = 0f;
            // The Animator is switched off while Update writes the child's position directly.
            actor.model.transform.Find("Model").GetComponent<Animator>().enabled = false;
            this.targetPos = position;
        }
        /// <summary>
        /// 设置目标
        /// </summary>
        /// <param name="position"></param>
        public void SetTarget(Vector2 startPos,Vector2 targetPos)
        {
            this.move = true;
            this.moveTime = 0f;
            actor.model.transform.Find("Model").GetComponent<Animator>().enabled = false;
            this.targetPos = targetPos;
        }
        //还原
        public void StopPingPang()
        {
            this.move = false;
            this.moveTime = 0f;
            actor.model.transform.Find("Model").GetComponent<Animator>().enabled = true;
            actor.model.transform.Find("Model").localPosition = Vector2.zero;
        }
        public void Update(float deltaTime)
        {
            if (this.move)
            {
                moveTime += deltaTime * 0.5f;
                // The direction is measured from the root, which this component never moves. A
                // zero vector normalizes to zero, and the check below skips that case.
                Vector2 dir = (targetPos - (Vector2)this.actor.model.transform.position).normalized;
                if(dir.magnitude > 0)
                {
                    // moveTime grows at half of deltaTime, and PingPong(…, 0.5) repeats every 1.0
                    // of it. So one back-and-forth lasts 2 units of deltaTime, and the child moves
                    // at most 0.25 from the root.
                    actor.model.transform.Find("Model").position = (Vector2)actor.model.transform.position + dir * Mathf.PingPong(moveTime, 0.5f) * 0.5f;
                }
            }
        }
    }
}
