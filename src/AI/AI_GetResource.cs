using UnityEngine;
using Valvara.AI;

namespace Valvara.AI
{
    public class AI_GetResource
    {
        // 前往资源所在处并拿起
        public static void CreatAI(Animal actor, Actor resource, Vector3 pos, JobMonitor jobMonitor, Job job)
        {
            actor.actorAIManager.AddAIPart(new AIPart_GoTo(new Target(pos), jobMonitor, job));
            actor.actorAIManager.AddAIPart(new AIPart_GetResource(resource, jobMonitor, job));
        }
    }
}
