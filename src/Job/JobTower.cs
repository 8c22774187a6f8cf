/*
 * A private job that adds a tower monitor, takes the actor out of any container it is in, and
 * makes itself the actor's current job.
 */
using Valvara.AI;
namespace Valvara
{
	public class JobTower : PrivateJob
	{
		public JobTower()
		{
		}

		public JobTower(Model actor, Hovel hovel) : base(actor)
		{
			AddJobMonitor(new JobMonitor_Tower(actor as Animal, hovel));
			if (actor.beContainer != null)
			{
				actor.beContainer.RemoveModel(actor);
				actor.beContainer = null;
				((Animal)actor).inHovel = false;
			}
			actor.acceptJobManager.SetJob(this);
		}
	}
}
