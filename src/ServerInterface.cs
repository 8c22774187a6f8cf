/*
 * The contract that a platform service backend implements, covering achievements and their
 * GetJindu and SetJindu calls, workshop item listing, availability, a periodic tick and teardown.
 */
using System.Collections.Generic;
namespace Valvara
{
	public abstract class ServerInterface
	{
		public abstract void completeAchievement(Achievement achievement);

		public abstract void GetJindu(Achievement achievement);

		public abstract void SetJindu(Achievement achievement);

		public abstract void destroy();

		public abstract List<string> getWorkshopItems();

		public abstract bool isAchievementCompleted(Achievement achievement);

		public abstract bool isAvailable();

		public abstract void resetAllAchievements();

		public abstract void tick();
	}
}
