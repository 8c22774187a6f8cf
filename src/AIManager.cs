/*
 * Keeps an ordered queue of AI steps for one actor, where the front entry is the step in progress.
 * Tick01Min drives the queue: it starts the front step, ticks it until it reports completion, then
 * drops it and moves on. Update empties the whole queue once the actor's AcceptJobManager no
 * longer holds a job. Serialize rebuilds or writes the queue in XML, and CrossReference must run
 * afterwards so that each step can resolve its links.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Valvara.AI;
using Valvara.Manager;
namespace Valvara
{
	public class AIManager
	{
		private Model actor;

		private List<AIPart> list;

		/// <summary>
		/// Null when the queue is empty, so callers must check before using the current step.
		/// </summary>
		public AIPart CurAI
		{
			get
			{
				if (list.Count == 0)
				{
					return null;
				}
				return list[0];
			}
		}

		public AIManager(Model actor)
		{
			this.actor = actor;
			list = new List<AIPart>();
		}

		public void AddAIPart(AIPart part)
		{
			// The actor is set after the step is added, the same order the load path in Serialize
			// uses.
			list.Add(part);
			part.SetActor(actor);
		}

		public void ClearAll()
		{
			foreach (AIPart item in list)
			{
				item.Cancel();
			}
			list.Clear();
		}

		public void Update(float deltaTime)
		{
			// Steps only make sense while a job is held; when the job goes away, every queued step
			// is cancelled.
			if (list.Count > 0 && !actor.acceptJobManager.BeUsed)
			{
				ClearAll();
			}
		}

		public void Tick01Min()
		{
			if (list.Count == 0)
			{
				return;
			}
			// A step whose work flag is false has not started yet, so it gets Execute first; on
			// later ticks it gets Tick.
			if (list[0].work)
			{
				if (list[0].Tick())
				{
					// The count is checked again after Tick, so removal never runs on an empty
					// list.
					if (list.Count > 0)
					{
						list.RemoveAt(0);
					}
					// A following remove-job step runs at once, in the same tick, instead of
					// waiting a full tick to start.
					if (list.Count > 0 && list[0] is AIPart_RemoveJob)
					{
						list[0].Execute();
					}
				}
			}
			else
			{
				list[0].Execute();
			}
		}

		public override string ToString()
		{
			if (list.Count == 0)
			{
				return StringList.Get("idle");
			}
			return list[0].ToString();
		}

		public void Serialize(XmlElement rootNode)
		{
			if (Scribe.mode == LoadSaveMode.Load)
			{
				for (int i = 0; i < rootNode.ChildNodes.Count; i++)
				{
					XmlElement xmlElement = rootNode.ChildNodes[i] as XmlElement;
					// The typeName attribute is resolved inside the Valvara.AI namespace. Saved
					// steps write their short type name, so these names must stay matched.
					AIPart aIPart = Activator.CreateInstance(Type.GetType("Valvara.AI." + xmlElement.GetAttribute("typeName"))) as AIPart;
					aIPart.Serialize(xmlElement);
					list.Add(aIPart);
					aIPart.SetActor(actor);
				}
				return;
			}
			for (int j = 0; j < list.Count; j++)
			{
				list[j].Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, "AIPart" + j, list[j].GetType().Name));
			}
		}

		public void CrossReference()
		{
			for (int i = 0; i < list.Count; i++)
			{
				list[i].CrossReference();
			}
		}
	}
}
