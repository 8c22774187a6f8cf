/*
 * Keeps every registered job, holding PublicJob instances in a second list as well. NextId numbers
 * and registers jobs; Update drops destroyed jobs from both lists, then calls Miss on each job and
 * Update on each public job; Tick offers an actor to the public jobs. Serialize saves each job
 * under an element named by its class and rebuilds jobs from those names on load, and
 * CrossReference forwards to each job in list order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Valvara.Util;

namespace Valvara.Manager
{
    public class JobManager : TransientSingleton<JobManager>
    {
        private int id;
        private XmlElement rootNode;
        private List<Job> jobs = new List<Job>();
        private List<PublicJob> publicJobs = new List<PublicJob>();

        /// <summary>
        /// Gives the job the current id and registers it. When the id just used is int.MaxValue,
        /// all jobs are renumbered by list position and the counter restarts after them: with three
        /// jobs they become 0, 1, 2, id is set to 3 and then incremented to 4.
        /// </summary>
        public void NextId(Job job)
        {
            job.SetId(id);
            jobs.Add(job);
            if (job is PublicJob)
            {
                publicJobs.Add(job as PublicJob);
            }
            if (id == int.MaxValue)
            {
                for (int i = 0; i < jobs.Count; i++)
                {
                    jobs[i].SetId(i);
                }
                id = jobs.Count;
            }
            id++;
        }

        public void Tick01Min()
        {
        }

        public void Update(float deltaTime)
        {
            for (int i = 0; i < jobs.Count; i++)
            {
                if (jobs[i].IsDestory)
                {
                    if (jobs[i] is PublicJob)
                    {
                        publicJobs.Remove(jobs[i] as PublicJob);
                    }
                    // Removing at i shifts later jobs down, so i-- makes the loop examine the job
                    // now at i instead of skipping it.
                    jobs.RemoveAt(i);
                    i--;
                }
            }
            //全工作清单
            for (int i = 0; i < jobs.Count; i++)
            {
                jobs[i].Miss();
            }
            //共有工作清单
            for (int i = 0; i < publicJobs.Count; i++)
            {
                publicJobs[i].Update(deltaTime);
            }
        }

        /// <summary>
        /// Returns true at the first public job whose Tick accepts the actor, so earlier-registered
        /// jobs take priority; false if none does.
        /// </summary>
        public bool Tick(Model actor)
        {
            for (int i = 0; i < publicJobs.Count; i++)
            {
                if (publicJobs[i].Tick(actor))
                {
                    return true;
                }
            }
            return false;
        }

        public Job Find(int id)
        {
            for (int i = 0; i < jobs.Count; i++)
            {
                if (jobs[i].GetId() == id)
                {
                    return jobs[i];
                }
            }
            return null;
        }

        public List<T> FindJobs<T>() where T : Job
        {
            var targetJobs = new List<T>();
            for (int i = 0; i < jobs.Count; i++)
            {
                if (jobs[i] is T)
                {
                    targetJobs.Add(jobs[i] as T);
                }
            }
            return targetJobs;
        }

        public void Serialize(XmlElement rootNode)
        {
            this.rootNode = rootNode;
            Scribe.SerializeInt(rootNode, "id", ref id);
            if(Scribe.mode== LoadSaveMode.Load)
            {
                foreach (XmlNode child in rootNode.ChildNodes)
                {
                    // The element name with the "Valvara." prefix must name a job type with a
                    // parameterless constructor; the job is added to the lists before its own
                    // Serialize reads the element.
                    var job = Activator.CreateInstance(Type.GetType("Valvara." + child.Name)) as Job;
                    jobs.Add(job);
                    if (job is PublicJob)
                    {
                        publicJobs.Add(job as PublicJob);
                    }
                    job.Serialize(child as XmlElement);
                }
            }
            else
            {
                foreach (var job in jobs)
                {
                    job.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, job.GetType().Name));
                }
            }

        }

        public void CrossReference()
        {
            for (int i = 0; i < jobs.Count; i++)
            {
                jobs[i].CrossReference();
            }
        }
        public override void Destroy()
        {
            base.Destroy();
            jobs.Clear();
        }
    }
}
