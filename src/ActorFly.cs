/*
 * Flies an actor away on a diagonal while flyLife counts down by each frame's deltaTime. It swings
 * and swaps parts of the model as it goes, then destroys the actor once the countdown is spent.
 * Serialize saves the remaining countdown.
 */
using UnityEngine;
using System.Xml;

namespace Valvara
{
    /// <summary>
    /// 组件：飞行动画
    /// </summary>
    public class ActorFly
    {
        private Actor actor;

        private readonly Vector2 flyDir = new Vector2(1, -1);
        public float flyLife = 100f;
        
        public ActorFly(Actor actor)
        {
            this.actor = actor;
        }
        public void Update(float deltaTime)
        {
            if(flyLife > 0)
            {
                flyLife -= deltaTime;
                // With the 0.2 factor along (1,-1), a deltaTime of 0.5 shifts x by 0.1 and y by
                // -0.1.
                actor.model.transform.position += (Vector3)flyDir * deltaTime * 0.2f;
                actor.model.transform.position = new Vector3(actor.model.transform.position.x, actor.model.transform.position.y, -2f);
                // PingPong of flyLife*2 over 0–6, times 10, swings between 0 and 60 degrees; at
                // flyLife 98.5 it gives 5, so 50 degrees.
                actor.model.transform.Find("Model").GetChild(0).GetChild(0).localRotation = Quaternion.Euler(0, 0, Mathf.PingPong(flyLife * 2f, 6) * 10f);
                actor.model.transform.Find("Model").GetChild(0).GetChild(1).gameObject.SetActive(false);
                actor.model.transform.Find("Model").GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                actor.Destory();
            }
        }
        public void Serialize(XmlElement rootNode)
        {
            Manager.Scribe.SerializeFloat(rootNode, "flyLife", ref flyLife);
        }
    }
}
