/*
 * Moves a sun value from a start point to a target actor, gives the actor what it takes, and
 * returns any rest to the sun manager. SetTarget must run before Update, because it creates the
 * model and sets the destination.
 */
using System.Linq;
using UnityEngine;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    public class SunLabel
    {
        private int value;
        private GameObject model;
        private Vector3 startPos;
        private Vector3 targetPos;
        private Actor target;
        private float speed;
        public bool toTarget;
        public bool destory;
        private int cache;
        
        private readonly float minSpeed = 0.1f;
        private readonly float maxSpeed = 5;
        public SunLabel(int value)
        {
            this.value = value;
        }

        public void SetTarget(Vector3 startPos, Vector3 targetPos,Actor target)
        {

            // Purify configs are scanned in reverse order of definition, and the first whose range
            // is at most value supplies the model. For example, with thresholds defined as 1, 10,
            // 50 and value 20, 50 is skipped and 10 is used.
            foreach (var actorConfig in DefDatabase<ActorConfig>.AllDefs.Where(x=>x.type.Equals("Purify")).Reverse().ToList())
            {
                if (actorConfig.useProduction.range.Value <= value)
                {
                    model = Object.Instantiate(actorConfig.Model);
                    model.name = "SunValue_" + value;
                    model.transform.Find("Area").gameObject.SetActive(false);
                     var go=ResourceUtil.Instantiate<GameObject>("Prefab/Particle/SmokeTrail");
                    go.transform.SetParent(model.transform);
                    go.transform.localPosition=Vector3.zero;
                    break;
                }
            }
            model.transform.position = startPos;
            this.targetPos = targetPos;
            this.target = target;
            speed = 0;
        }

        public void Update(float deltaTime)
        {
            // If the target is destroyed first, or after arrival, the next frame hands the rest
            // back once through InvokeLater; destory stops this from repeating.
            if (target.destory)
            {
                if (!destory)
                {
                    Object.Destroy(model);
                    InvokeLater();
                }
                return;
            }

            if (toTarget)
            {
                if (!destory)
                {
                    InvokeLater();
                }
                return;
            }
            

            // Speed grows by 2 per second, so the label speeds up as it flies; when the remaining
            // distance fits in one step, it arrives.
            speed += deltaTime * 2;
            var dis = Vector3.Distance(model.transform.position, targetPos);
            var step = Mathf.Min(dis, deltaTime * speed);
            if (dis > step)
            {
                var dir = Vector3.Normalize(targetPos - model.transform.position);
                model.transform.position += dir * deltaTime * speed;
            }
            else
            {
                // On arrival the target takes what it needs, and whatever AddSun returns becomes
                // the rest. A target that needs no sun leaves value whole.
                if (target.NeedSun)
                {
                    cache = value;
                    value = target.AddSun(value);
                }

                Object.Destroy(model);
                toTarget = true;
                speed = 0;
                model.transform.position = targetPos;
            }
        }

        /// <summary>
        /// Respawns a positive remaining value as a sun at the target position and marks this label
        /// finished.
        /// </summary>
        private void InvokeLater()
        {
            if (value>0)
            {
                Singleton<SunManager>.Instance.CreatSun(targetPos, value);
            }
            destory = true;
        }
    }
}
