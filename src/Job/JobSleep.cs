/*
 * A private job that, once built, adds a sleep monitor for the hovel and queues the sleep AI step.
 */
using Valvara.AI;
namespace Valvara
{
	public class JobSleep : PrivateJob
	{
		public JobSleep()
		{
		}

		public JobSleep(Model actor, Hovel hovel) : base(actor)
		{
			JobMonitor_Sleep jobMonitor_Sleep = new JobMonitor_Sleep(actor as Animal, hovel);
			AddJobMonitor(jobMonitor_Sleep);
			AI_Sleep.CreatAI(actor as Animal, hovel, jobMonitor_Sleep, this);
		}
	}
}
