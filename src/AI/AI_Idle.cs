using UnityEngine;
using Valvara.AI;

namespace Valvara.AI
{
    public class AI_Idle
    {
        // 闲逛：走到附近的格子，停留一会
        public static void CreatAI(Animal actor, Vector2 pos, JobMonitor jobMonitor, Job job)
        {
            actor.actorAIManager.AddAIPart(new AIPart_GoTo(new Target(pos), jobMonitor, job));
            actor.actorAIManager.AddAIPart(new AIPart_Idle(jobMonitor, job));
        }

        // 闲置中回窝休息
        public static void CreatAI(Animal actor, Hovel hovel, JobMonitor jobMonitor, Job job)
        {
            actor.actorAIManager.AddAIPart(new AIPart_GoTo(new Target(hovel.GetPos), jobMonitor, job));
            actor.actorAIManager.AddAIPart(new AIPart_IdleInHovel(hovel, jobMonitor, job));
        }
    }
}
