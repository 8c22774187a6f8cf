using Valvara.AI;

namespace Valvara.AI
{
    public class AI_Sleep
    {
        // 体力耗尽：回窝睡觉
        public static void CreatAI(Animal actor, Hovel hovel, JobMonitor jobMonitor, Job job)
        {
            actor.actorAIManager.AddAIPart(new AIPart_GoTo(new Target(hovel.GetPos), jobMonitor, job));
            actor.actorAIManager.AddAIPart(new AIPart_ToSleep(hovel, jobMonitor, job));
        }
    }
}
