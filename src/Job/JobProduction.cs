/*
 * A shared production job. When a model picks it up, Tick checks whether the creator can take a
 * worker right now. If so, it assigns the model, attaches a production monitor and queues a
 * production AI step followed by a remove-job step.
 */
using Valvara.AI;
using Valvara.Manager;
namespace Valvara
{
	public class JobProduction : PublicJob
	{
		public JobProduction()
		{
		}

		public JobProduction(Actor target) : base(target)
		{
		}

		public override bool Tick(Model actor)
		{
			if (!base.Tick(actor))
			{
				return false;
			}
			// Most of the refusals below start a one-unit cooldown. An unneeded production without
			// auto collection returns false without one.
			if (creater.bag)
			{
				CD(1);
				return false;
			}
			if (!CanAuto() && !((Actor)creater).actorProduction.needProduction)
			{
				return false;
			}
			if (!((Actor)creater).actorProduction.CanProduction)
			{
				CD(1);
				return false;
			}
			if (((Actor)creater).users.IsFull)
			{
				CD(1);
				return false;
			}
			((Animal)actor).ResetPos();
			// The old job is cleared before the new AI steps are queued, because ClearJob empties
			// the actor's AI queue and would cancel them.
			actor.acceptJobManager.ClearJob();
			((Actor)creater).actorProduction.needProduction = false;
			((Actor)creater).users.AddAssignModel(actor);
			actor.acceptJobManager.SetJob(this);
			JobMonitor_Production jobMonitor_Production = new JobMonitor_Production(actor as Animal, creater);
			AddJobMonitor(jobMonitor_Production);
			AI_Production.CreatAI(actor as Animal, creater, jobMonitor_Production, this);
			AI_RemoveJob.CreatAI(actor, this);
			return true;
		}

		public void TickGiveUp(Animal actor)
		{
			if (actor.power != 0)
			{
				actor.GiveUpCarry();
			}
		}

		public override void ClearModel(Model model)
		{
			base.ClearModel(model);
			((Actor)creater).users.RemoveModel(model);
		}

		/// <summary>
		/// Auto collection applies only while the manager is working and its config is the same
		/// object as the creator's config.
		/// </summary>
		private bool CanAuto()
		{
			if (!Singleton<AutoCollectionManager>.Instance.work)
			{
				return false;
			}
			if (Singleton<AutoCollectionManager>.Instance.config == null)
			{
				return false;
			}
			if (Singleton<AutoCollectionManager>.Instance.config != creater.config)
			{
				return false;
			}
			return true;
		}
	}
}
