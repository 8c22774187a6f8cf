using Valvara.AI;

namespace Valvara.AI
{
    public class AI_Production
    {
        // 前往生产目标并生产
        public static void CreatAI(Animal actor, Model building, JobMonitor jobMonitor, Job job)
        {
            actor.actorAIManager.AddAIPart(new AIPart_GoTo(new Target(building.GetPos), jobMonitor, job));
            actor.actorAIManager.AddAIPart(new AIPart_Production(building as Actor, jobMonitor, job));
        }
    }
}
