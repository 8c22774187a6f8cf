using Valvara;
using Valvara.AI;
using Valvara.Manager;

namespace Valvara
{
    public class AI_CollectResource
    {
        public static void CreatAI(Animal actor,Actor production,UnityEngine.Vector3 pos, JobMonitor jobMonitor, Job job)
        {


            // The walk to pos is queued before the delivery, so the actor only delivers after
            // reaching pos.
            actor.actorAIManager.AddAIPart(new AIPart_GoTo(new Target(pos), jobMonitor, job, 1f));

            actor.actorAIManager.AddAIPart(new AIPart_DeliverResource(production, jobMonitor, job));


            
        }
    }
}
