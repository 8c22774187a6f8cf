/*
 * A job open to any model, with a cooldown that blocks Tick. For example, CD(1) followed by
 * Updates of 0.5 gives cd values of 1, then 0.5, then 0, and Tick succeeds once cd drops below
 * 0.1.
 */
using System.Xml;
using Valvara.Manager;
namespace Valvara
{
	public class PublicJob : Job
	{
		private float cd;

		public PublicJob()
		{
		}

		public PublicJob(Model creater) : base(creater)
		{
		}

		public virtual bool Tick(Model model)
		{
			if (cd >= 0.1f)
			{
				return false;
			}
			return true;
		}

		public void Update(float deltaTime)
		{
			if (cd > 0f)
			{
				cd -= deltaTime;
			}
		}

		protected void CD(int cd = 1)
		{
			this.cd = cd;
		}

		public override void Serialize(XmlElement rootNode)
		{
			base.Serialize(rootNode);
			Scribe.SerializeFloat(rootNode, "cd", ref cd);
		}
	}
}
