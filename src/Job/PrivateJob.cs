/*
 * A job owned by one model, which destroys itself in Miss once no monitors remain.
 */
using Valvara.Manager;
namespace Valvara
{
	public class PrivateJob : Job
	{
		public PrivateJob()
		{
		}

		public PrivateJob(Model creater) : base(creater)
		{
		}

		public override void Miss()
		{
			base.Miss();
			if (jobMonitors.Count == 0)
			{
				Destory();
			}
		}
	}
}
