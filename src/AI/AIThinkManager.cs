using System.Linq;
using UnityEngine;
using Valvara.Manager;
using Node = AstarClass.Node;

namespace Valvara.AI
{
    /// <summary>
    /// 单元AI思考管理器：没有工作时决定下一项工作（生产、睡觉、闲置）
    /// </summary>
    public class AIThinkManager
    {
        private Animal actor;

        public AIThinkManager(Animal actor)
        {
            this.actor = actor;
        }

        // 每0.1分钟
        public void Tick01Min()
        {
            //外出探索中
            if (actor.destory || TransientSingleton<ExploringlyManager>.CurrentInstance.HaveAnimal(actor))
            {
                return;
            }
            //读档后窝里的动物没有工作，恢复
            if (actor.acceptJobManager.GetJob == null && (actor.inHovel || actor.inIdleInHovel))
            {
                Hovel home = Hovels.FirstOrDefault(x => x.container.Have(actor));
                if (home != null)
                {
                    SetJob(home, actor.inHovel ? new JobSleep(actor, home) : new JobIdleInHovel(actor, home));
                    return;
                }
                actor.ClearState();
            }
            //生产（点击或自动采集）
            if (actor.CanUse && TransientSingleton<JobManager>.CurrentInstance.Tick(actor))
            {
                return;
            }
            if (actor.acceptJobManager.GetJob != null)
            {
                return;
            }
            if (actor.beContainer != null)
            {
                actor.beContainer.RemoveModel(actor);
            }
            Hovel hovel = Hovels.OrderBy(x => Vector3.Distance(x.GetPos, actor.GetPos)).FirstOrDefault();
            if (hovel != null && actor.power <= 0)
            {
                SetJob(hovel, new JobSleep(actor, hovel));
            }
            else if (hovel != null && Random.Range(0, 3) == 0)
            {
                SetJob(hovel, new JobIdleInHovel(actor, hovel));
            }
            else
            {
                Vector2 pos = (Vector2)actor.GetPos + Random.insideUnitCircle * 2f;
                Node node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.FindNearNode(pos,
                    x => x.actor == null && (x.nodeState == AstarClass.NodeState.Normal || x.nodeState == AstarClass.NodeState.DirMask));
                if (node != null)
                {
                    actor.acceptJobManager.SetJob(new JobIdle(actor, node));
                }
            }
        }

        private void SetJob(Hovel hovel, Job job)
        {
            if (!hovel.container.Have(actor))
            {
                hovel.container.AddModel(actor, true);
            }
            actor.acceptJobManager.SetJob(job);
        }

        // 主地图上可用的窝
        private System.Collections.Generic.IEnumerable<Hovel> Hovels
        {
            get
            {
                MapManager mainMap = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap;
                return TransientSingleton<ActorManager>.CurrentInstance.Actors.OfType<Hovel>().Where(x => !x.destory && !x.bag && !x.beCarry
                    && !x.NeedSun && x.actorState == ActorState.Idle && x.mapManager == mainMap
                    && mainMap.astarPath.GetNode(x.GetPos)?.nodeState != AstarClass.NodeState.Lock);
            }
        }
    }
}
