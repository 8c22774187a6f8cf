/*
 * Adds a new AIPart_Exploringly built from the given job and monitor to the animal's AI manager.
 */
using UnityEngine;
using Valvara.AI;

namespace Valvara.AI
{
    public class AI_Exploringly
    {
        public static void CreatAI(Animal actor, Model building, JobMonitor jobMonitor, Job job)
        {
            actor.actorAIManager.AddAIPart(new AIPart_Exploringly(jobMonitor, job));
        }
    }
}
