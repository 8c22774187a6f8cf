/*
 * Tracks the single job a model has taken on. Other code reads BeUsed to decide whether the model
 * is busy. Saving writes only the job's id, and CrossReference turns that id back into a job
 * through the current JobManager once all jobs exist.
 */
using System.Xml;
using Valvara.Manager;
namespace Valvara
{
	public class AcceptJobManager
	{
		private Job job;

		private XmlElement rootNode;

		private Model model;

		public AcceptJobManager(Model model)
		{
			this.model = model;
		}

		public void SetJob(Job job)
		{
			this.job = job;
		}

		public void RemoveMonitor(Model actor)
		{
			job.RemoveMonitor(actor);
		}

		public void Update()
		{
			// A destroyed job is dropped on the next Update, which also empties an animal's AI
			// queue.
			if (job != null && job.IsDestory)
			{
				ClearJob();
			}
		}

		public bool BeUsed => job != null;

		public Job GetJob => job;

		public void ClearJob()
		{
			// The AI queue is cleared first, so no step keeps running for a job the model is
			// leaving.
			if (model is Animal)
			{
				((Animal)model).actorAIManager.ClearAll();
			}
			if (job != null)
			{
				job.ClearModel(model);
				job = null;
			}
		}

		public override string ToString()
		{
			if (job == null)
			{
				return StringList.Get("idle");
			}
			return job.ToString();
		}

		public void Serialize(XmlElement rootNode)
		{
			// The node is kept even when no job is written, so CrossReference can read jobId
			// later.
			this.rootNode = rootNode;
			if (job != null)
			{
				int jobId = job.GetId();
				Scribe.SerializeInt(rootNode, "jobId", ref jobId);
			}
		}

		public void CrossReference()
		{
			if (rootNode != null && rootNode.HasAttribute("jobId"))
			{
				int jobId = 0;
				Scribe.SerializeInt(rootNode, "jobId", ref jobId);
				job = JobManager.CurrentInstance.Find(jobId);
			}
		}
	}
}
