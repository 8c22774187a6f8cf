/*
 * Tracks work progress per user slot toward producing a configured actor. A slot's accumulated
 * work is compared with ten times the configured count; reaching it spawns the product, resets the
 * slot and decrements the remaining count. Post loads that count from config, and CanProduction
 * gates new work.
 */
using UnityEngine;
using System.Xml;

namespace Valvara
{
    //逻辑：制作组件
    public class ActorProduction
    {
        Actor actor;
        public int count = 0;
        public bool needProduction = false;
        public Actor production;
        /// <summary>
        /// Holds one progress counter per user slot, indexed by the slot passed to StartWork and
        /// Work; the constructor sizes it.
        /// </summary>
        public int[] work = new int[0];
        public ActorProduction(Actor actor)
        {
            this.actor = actor;
            Post();
            work = new int[actor.users.MaxSlot];
        }
        //开始工作
        public void StartWork(int index)
        {
            this.work[index] = 0;
        }
        public bool Work(int index, int work, Vector3 pos)
        {
            this.work[index] += work;
            // With count 3 and 10 work per call, the third call spawns the product and returns
            // false; true means work continues.
            if (this.work[index] >= actor.GetConfig<ActorConfig>().production.count * 10)
            {
                //完成
                production = Manager.TransientSingleton<Manager.ActorManager>.CurrentInstance.CreatActor(Manager.DefDatabase<ActorConfig>.GetNamed(actor.GetConfig<ActorConfig>().production.id), pos, actor.mapManager);
                this.work[index] = 0;
                count--;
                return false;
            }
            return true;
        }

        public bool CanProduction
        {
            get
            {
                if (actor.NeedSun)
                {
                    return false;
                }
                // True only while no product is held, and never while the actor needs sun.
                return this.production == null;
            }
        }

        public void Post()
        {
            count = actor.GetConfig<ActorConfig>().production_num;
        }

        public void Serialize(XmlElement rootNode)
        {
            Manager.Scribe.SerializeInt(rootNode, "count", ref count);
        }
    }
}
