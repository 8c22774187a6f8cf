using Valvara.AI;

namespace Valvara.AI
{
    public class AI_RemoveJob
    {
        // 收尾：移除工作。监视器挂在工作上，使前面的片段完成后工作仍保留到这里
        public static void CreatAI(Model actor, Job job)
        {
            JobMonitor_RemoveJob jobMonitor = new JobMonitor_RemoveJob(actor as Animal, job.creater);
            job.AddJobMonitor(jobMonitor);
            (actor as Animal).actorAIManager.AddAIPart(new AIPart_RemoveJob(jobMonitor, job));
        }
    }
}
