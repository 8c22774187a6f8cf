/*
 * Defines the AI steps that are added to an animal's AI manager, each tied to a job and the job
 * monitor that serves it. A step gets its actor through SetActor, starts through Execute, and is
 * then polled through Tick, which returns true once the step counts as finished. The base class
 * keeps a work flag that Execute sets and Tick checks, along with whether the job or monitor has
 * been destroyed, before a subclass applies its own completion test. Work holds a step's effects:
 * Execute calls it, and CrossReference calls it again after a load when the saved flag is true.
 * Saving goes through Scribe in two passes: Serialize writes the flag and the ids and keeps the
 * node, and CrossReference resolves those ids later.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.Rendering;
using Valvara;
using Valvara.AI;
using Valvara.Manager;
using Valvara.UI;

namespace Valvara.AI
{
    /// <summary>
    /// AI片段
    /// </summary>
    public abstract class AIPart
    {
        /// <summary>
        /// Set by Execute and saved. While it is false, Tick returns false and CrossReference skips
        /// Work.
        /// </summary>
        public bool work;
        /// <summary>
        /// Tick stops reporting completion once this monitor is destroyed. After a load it is
        /// rebuilt through the job in CrossReference.
        /// </summary>
        public JobMonitor jobMonitor;
        /// <summary>
        /// After a load this is found by id through JobManager in CrossReference, before the
        /// monitor is looked up.
        /// </summary>
        public Job job;
        public Model actor;
        /// <summary>
        /// Kept from the last Serialize call so CrossReference can read the saved ids from it. Only
        /// Serialize sets it, so CrossReference must run after Serialize.
        /// </summary>
        protected XmlElement rootNode;

        /// <summary>
        /// Leaves job and jobMonitor null. Apart from the other constructor, CrossReference is the
        /// only code here that sets them.
        /// </summary>
        public AIPart() { }

        public AIPart(JobMonitor jobMonitor, Job job)
        {
            this.jobMonitor = jobMonitor;
            this.job = job;
        }

        /// <summary>
        /// 设置操作者
        /// </summary>
        public virtual void SetActor(Model actor)
        {
            this.actor = actor;
        }

        /// <summary>
        /// 执行部分ai
        /// </summary>
        public virtual void Execute()
        {
            // The flag is set before Work runs, so a save taken after this point records the step
            // as started, and a load replays Work.
            work = true;
            Work();
        }

        /// <summary>
        /// Empty hook. Both Execute and CrossReference call it, so anything placed here runs when
        /// the step starts and again when a started step is loaded.
        /// </summary>
        protected virtual void Work()
        {

        }

        /// <summary>
        /// 每帧执行的代码
        /// </summary>
        /// <returns>部分AI完成时返回true</returns>
        public virtual bool Tick()
        {
            // The result is true only if the step has started and neither the monitor nor the job
            // is destroyed. Subclasses call this first and treat false as "not finished". Steps
            // that do not override Tick therefore finish on the first tick after Execute, unless
            // the job or monitor has been destroyed by then.
            if (!work)
            {
                return false;
            }
            if (jobMonitor.IsDestory)
            {
                return false;
            }
            if (job.IsDestory)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 强行取消AI，一般用于更换AI
        /// </summary>
        public virtual void Cancel()
        {
            
        }

        /// <summary>
        /// 序列化保存
        /// </summary>
        public virtual void Serialize(XmlElement rootNode)
        {
            // Loading happens in two passes. This call reads only the flag, and the ids in the
            // node are resolved later in CrossReference.
            this.rootNode = rootNode;
            Scribe.SerializeBool(rootNode, "work", ref work);
            // The ids are written only on save. In load mode they are read by CrossReference
            // instead.
            if (Scribe.mode == LoadSaveMode.Save)
            {
                int id = job.GetId();
                Scribe.SerializeInt(rootNode, "jobId", ref id);
                // The monitor id is obtained through the job, and CrossReference resolves it
                // through the job too.
                id = job.GetJobMonitorId(jobMonitor);
                Scribe.SerializeInt(rootNode, "jobMonitorId", ref id);
            }
        }

        /// <summary>
        /// 交叉引用
        /// </summary>
        public virtual void CrossReference()
        {
            // Must run with Scribe.mode set to Load, because in Save mode these calls would write
            // 0 into the node instead of reading it. A missing attribute reads as 0.
            int id = 0;
            Scribe.SerializeInt(rootNode, "jobId", ref id);
            job = TransientSingleton<JobManager>.CurrentInstance.Find(id);
            id = 0;
            Scribe.SerializeInt(rootNode, "jobMonitorId", ref id);
            // Looks the monitor up on the job restored just above, so the job has to come first.
            jobMonitor = job.FindJobMonitor(id);
            // Replays Work for a step that had started when it was saved. One example is the
            // animation, looping sound and HUD that AIPart_Production starts in Work.
            if (work)
            {
                Work();
            }
        }
    }

    /// <summary>
    /// Delivery step. Execute makes the animal give up what it carries, completes the job through
    /// the monitor and advances the DirectionManager. It has no Tick override, so the base check
    /// decides when it finishes.
    /// </summary>
    public class AIPart_DeliverResource : AIPart
    {
        private Model resource;
        public AIPart_DeliverResource() { }
        public AIPart_DeliverResource(Model resource,JobMonitor jobMonitor,Job job) : base(jobMonitor,job)
        {
            this.resource = resource;
        }

        public override void Execute()
        {
            base.Execute();
            (actor as Animal).GiveUpCarry();
            // The job is completed only after the carried model has been dropped.
            jobMonitor.Complete(job);
            // Passes DirectionManager.Next a config looked up by name, together with a key string.
            TransientSingleton<DirectionManager>.CurrentInstance.Next(DefDatabase<ActorConfig>.GetNamed("flower_1004"), "Production");
        }
    }

    /// <summary>
    /// Step with no behaviour beyond the base class, since its overrides only forward. It finishes
    /// on the first Tick after Execute unless its job or monitor has been destroyed.
    /// </summary>
    public class AIPart_Exploringly : AIPart
    {
        public AIPart_Exploringly() { }
        public AIPart_Exploringly(JobMonitor jobMonitor, Job job) : base(jobMonitor, job) { }

        public override void Execute()
        {
            base.Execute();
        }

        protected override void Work()
        {
            base.Work();
        }
        public override void Serialize(XmlElement rootNode)
        {
            base.Serialize(rootNode);
        }
    }
    /// <summary>
    /// Pick-up step. Execute marks the resource as carried and raises its sorting order, attaches
    /// it to the animal, completes the job and plays the idle animation.
    /// </summary>
    public class AIPart_GetResource : AIPart
    {
        /// <summary>
        /// Written by id on save and resolved in CrossReference, not in Serialize, so the IdManager
        /// lookup happens in the second pass.
        /// </summary>
        private Model resource;
        public AIPart_GetResource() { }

        public AIPart_GetResource(Model resource, JobMonitor jobMonitor, Job job) : base(jobMonitor, job)
        {
            this.resource = resource;
        }

        public override void Execute()
        {
            base.Execute();
            (resource as Actor).beCarry = true;
            // If the resource has no model, only the sorting change is skipped. The pick-up itself
            // still goes ahead.
            if (resource.model != null)
            {
                SortingGroup[] groups = resource.model.GetComponentsInChildren<SortingGroup>();
                // Every SortingGroup under the model gets +1, so orders 3 and 5 become 4 and 6 and
                // keep their relative order. In Unity a higher order within the same sorting layer
                // is drawn later.
                for (int i = 0; i < groups.Length; i++)
                {
                    groups[i].sortingOrder++;
                }
            }
            (actor as Animal).AddModel(resource as Actor);
            // The job is completed right after the resource is attached, before the idle animation
            // starts.
            jobMonitor.Complete(job);
            (actor as Animal).PlayAni("animal_idle");
        }

        public override string ToString()
        {
            // The text comes from StringList, with the resource's own text as the argument.
            return StringList.Get("get_resource", resource.ToString());
        }

        public override void Serialize(XmlElement rootNode)
        {
            base.Serialize(rootNode);
            // The resource reference is written only on save. Reading it is left to
            // CrossReference.
            if (Scribe.mode == LoadSaveMode.Save)
            {
                Scribe.SerializeThing(rootNode, "resource", ref resource);
            }
        }

        public override void CrossReference()
        {
            base.CrossReference();
            // Runs after base.CrossReference, so the job and monitor are already restored when the
            // resource is resolved.
            Scribe.SerializeThing(rootNode, "resource", ref resource);
        }
    }

    /// <summary>
    /// Movement step. Execute hands the target and speed to the animal, Tick reports done once the
    /// animal's IsMoveComplete is true, and Cancel stops the move.
    /// </summary>
    public class AIPart_GoTo : AIPart
    {
        private Target target;
        /// <summary>
        /// Speed passed to SetTarget. It is 1 when the caller leaves it out.
        /// </summary>
        private float speed;

        public AIPart_GoTo() { }

        public AIPart_GoTo(Target target,JobMonitor jobMonitor,Job job,float speed = 1f) : base(jobMonitor, job)
        {
            this.target = target;
            this.speed = speed;
        }

        public override void SetActor(Model actor)
        {
            base.SetActor(actor);
        }

        public override void Execute()
        {
            base.Execute();
            (actor as Animal).SetTarget(target, speed);
        }

        public override bool Tick()
        {
            // A step that has not started or has become invalid stays unfinished, whatever the
            // animal's movement state.
            if (!base.Tick())
            {
                return false;
            }
            // Completion is read from the animal's IsMoveComplete on each valid tick.
            return (actor as Animal).IsMoveComplete;
        }

        public override void Cancel()
        {
            (actor as Animal).CancelMove();
        }

        public override string ToString()
        {
            // The text comes from StringList, with the target's text as the argument.
            return StringList.Get("goto", target.ToString());
        }
    }

    /// <summary>
    /// Idle step. Execute plays the idle animation, and Tick counts valid calls, then destroys its
    /// job monitor and reports done on the 21st.
    /// </summary>
    public class AIPart_Idle : AIPart
    {
        /// <summary>
        /// Counts valid ticks. Serialize does not write it, so its value is not saved.
        /// </summary>
        private int time;
        public AIPart_Idle() { }
        public AIPart_Idle(JobMonitor jobMonitor, Job job) : base(jobMonitor, job) { }

        public override void Execute()
        {
            base.Execute();
            (actor as Animal).PlayAni("animal_idle");
        }

        public override bool Tick()
        {
            if (!base.Tick())
            {
                return false;
            }
            // With time starting at 0, ticks 1 to 20 raise it to 20 and return false. The 21st
            // valid tick gets past this test.
            if (time < 20)
            {
                time++;
                return false;
            }
            // The monitor is destroyed before true is returned. AIPart_Wait counts the same way
            // but skips this call.
            jobMonitor.Destory();
            return true;
        }
    }

    /// <summary>
    /// Step that puts the animal into its idle-in-hovel state. Tick always returns false, so the
    /// step ends only through Cancel, which clears that state again.
    /// </summary>
    public class AIPart_IdleInHovel : AIPart
    {
        private int time;
        /// <summary>
        /// Declared as Actor, but the constructor only sets it from a Hovel.
        /// </summary>
        private Actor building;
        public AIPart_IdleInHovel() { }
        public AIPart_IdleInHovel(Hovel building, JobMonitor jobMonitor, Job job) : base(jobMonitor, job)
        {
            this.building = building;
        }

        public override void Execute()
        {
            base.Execute();
            (actor as Animal).SetIdleInHovel(building);
            (actor as Animal).PlayAni("animal_idle");
        }

        public override bool Tick()
        {
            // The base result is ignored. This step is never reported complete.
            base.Tick();
            return false;
        }

        public override void Cancel()
        {
            // Passing null undoes the SetIdleInHovel call made in Execute.
            base.Cancel();
            (actor as Animal).SetIdleInHovel(null);
        }
    }

    /// <summary>
    /// Production step at a building. Work starts the harvest animation, a looping sound and the
    /// HUD label, and starts the production for the actor's slot. Each Tick then advances
    /// production. When production stops, the step frees the building, and if an item was produced
    /// it either sets up a collect job toward a free node or drops the item when no node is found.
    /// </summary>
    public class AIPart_Production : AIPart
    {
        public Actor building;
        /// <summary>
        /// Building position captured when the step is constructed and saved with it. It is used
        /// both as the production position and as the origin of the free-node search.
        /// </summary>
        private Vector3 pos;
        private int soundId;

        public AIPart_Production() { }

        public AIPart_Production(Actor building, JobMonitor jobMonitor, Job job) : base(jobMonitor, job)
        {
            this.building = building;
            // Copied once here. Vector3 is a value type, so later moves of the building do not
            // change pos.
            pos = building.GetPos;
        }

        public override void Execute()
        {
            base.Execute();
        }

        protected override void Work()
        {
            // Runs on Execute, and again on load when work was set, so the animation, sound and
            // HUD are rebuilt after a load.
            base.Work();
            (actor as Animal).PlayAni("animal_harvest");
            Singleton<AudioManager>.Instance.PlayLoop(Singleton<MusicManager>.Instance.GetSound("collect"), actor);
            (actor as Animal).animalHUDLabel.gameObject.SetActive(true);
            (actor as Animal).animalHUDLabel.Show(this);
            // The actor's index in the building's user list serves as its slot for the production.
            building.actorProduction.StartWork(building.users.GetIndex(actor));
        }

        public override bool Tick()
        {
            if (!base.Tick())
            {
                return false;
            }
            // While production is possible and Work returns true for this slot, the HUD is
            // refreshed and the step stays unfinished.
            if (building.actorProduction.CanProduction)
            {
                // Passes the actor's slot, the work value from its AnimalConfig, and the saved
                // position.
                if (building.actorProduction.Work(building.users.GetIndex(actor), actor.GetConfig<AnimalConfig>().work,pos))
                {
                    (actor as Animal).animalHUDLabel.Show(this);
                    return false;
                }
            }

            // From here on the step ends. The actor leaves the building's users, and its accepted
            // job is cleared before any follow-up job is set.
            building.users.RemoveModel(actor);
            actor.acceptJobManager.ClearJob();
            // A non-null production means an item was produced and must be handed to a job or
            // removed.
            if (building.actorProduction.production != null)
            {
                // Looks for a node near pos that has no actor on it and whose state is Normal or
                // DirMask.
                AstarClass.Node node = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.FindNearNode(pos,
                    x => {
                        return x.actor == null && (x.nodeState == AstarClass.NodeState.Normal || x.nodeState == AstarClass.NodeState.DirMask);
                    });
                // No free node: a message is shown, a bubble is created at the actor from the
                // item's config, the item is destroyed, and automatic collection stops.
                if (node == null)
                {
                    Singleton<UIManager>.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoArea"));
                    TransientSingleton<BubbleManager>.CurrentInstance.Creat(building.actorProduction.production.GetConfig<Config>(), actor.GetPos);
                    building.actorProduction.production.Destory();
                    building.actorProduction.production = null;
                    Singleton<AutoCollectionManager>.Instance.Stop();
                }
                else
                {
                    // The item is moved to the actor. Then AI is created from AI_GetResource at
                    // the actor's position, AI_CollectResource at the node's position, and
                    // AI_RemoveJob, in that order, and the collect job becomes the actor's
                    // accepted job.
                    building.actorProduction.production.model.transform.position = actor.GetPos;
                    JobCollect jobCollect = new JobCollect(actor, building.actorProduction.production, node);
                    JobMonitor_Collect jobMonitor_Collect = new JobMonitor_Collect(actor as Animal, building.actorProduction.production);
                    jobCollect.AddJobMonitor(jobMonitor_Collect);
                    AI_GetResource.CreatAI(actor as Animal, building.actorProduction.production, actor.model.transform.position, jobMonitor_Collect, jobCollect);
                    AI_CollectResource.CreatAI(actor as Animal, building.actorProduction.production, node.position, jobMonitor_Collect, jobCollect);
                    AI_RemoveJob.CreatAI(actor, jobCollect);
                    actor.acceptJobManager.SetJob(jobCollect);
                    // Cleared in both branches, once the item has been handed to a job or
                    // destroyed.
                    building.actorProduction.production = null;
                }
                // The building is destroyed once its production count is 0. This check runs only
                // when an item was produced.
                if (building.actorProduction.count == 0)
                {
                    building.Destory();
                }
            }
            (actor as Animal).CostPower();
            // Stops the looping sound that Work started and hides the HUD, the same cleanup that
            // Cancel performs.
            Singleton<AudioManager>.Instance.StopSelectableLoopingSounds(actor);
            (actor as Animal).animalHUDLabel.gameObject.SetActive(false);
            return true;
        }

        public override void Cancel()
        {
            // Only stops the sound and hides the HUD. Unlike the end of Tick, it does not remove
            // the actor from the building's users or clear its job.
            Singleton<AudioManager>.Instance.StopSelectableLoopingSounds(actor);
            (actor as Animal).animalHUDLabel.gameObject.SetActive(false);
        }

        public override void Serialize(XmlElement rootNode)
        {
            base.Serialize(rootNode);
            // pos is read or written by this same call in both modes. building, by contrast, is
            // read later in CrossReference.
            Scribe.SerializeVector3(rootNode, "pos", ref pos);
            if (Scribe.mode == LoadSaveMode.Save)
            {
                Scribe.SerializeThing(rootNode, "building", ref building);
            }
        }

        public override void CrossReference()
        {
            // building is resolved before base.CrossReference, because the base may call Work,
            // which uses building.
            Scribe.SerializeThing(rootNode, "building", ref building);
            base.CrossReference();
        }
    }

    /// <summary>
    /// On Execute, removes the actor's monitor and clears its accepted job, but only if that job is
    /// still the one this step was built for. A different job set in the meantime is left alone.
    /// </summary>
    public class AIPart_RemoveJob : AIPart
    {
        public AIPart_RemoveJob() { }

        public AIPart_RemoveJob(JobMonitor jobMonitor, Job job) : base(jobMonitor, job)
        {
        }

        public override void Execute()
        {
            base.Execute();
            if(actor.acceptJobManager.GetJob == job)
            {
                actor.acceptJobManager.RemoveMonitor(actor);
                actor.acceptJobManager.ClearJob();
            }
        }
    }

    /// <summary>
    /// Sleep step. Work runs inside base.Execute, so the idle animation starts before SleepModel
    /// hands the actor to the hovel. After a load, Work alone is replayed.
    /// </summary>
    public class AIPart_ToSleep : AIPart
    {
        /// <summary>
        /// Declared as Actor and cast to Hovel when Execute uses it.
        /// </summary>
        private Actor building;

        public AIPart_ToSleep() { }
        public AIPart_ToSleep(Actor building, JobMonitor jobMonitor, Job job) : base(jobMonitor, job)
        {
            this.building = building;
        }

        public override void Execute()
        {
            base.Execute();
            (building as Hovel).SleepModel(actor);
        }

        protected override void Work()
        {
            base.Work();
            (actor as Animal).PlayAni("animal_idle");
        }
    }

    /// <summary>
    /// Waiting step. Like AIPart_Idle, it plays the idle animation and finishes on the 21st valid
    /// Tick, but it leaves its job monitor alive.
    /// </summary>
    public class AIPart_Wait : AIPart
    {
        /// <summary>
        /// Counts valid ticks from 0 to 20. Serialize does not write it.
        /// </summary>
        private int time;
        public AIPart_Wait() { }
        public AIPart_Wait(JobMonitor jobMonitor, Job job) : base(jobMonitor, job) { }

        public override void Execute()
        {
            base.Execute();
            (actor as Animal).PlayAni("animal_idle");
        }

        public override bool Tick()
        {
            if (!base.Tick())
            {
                return false;
            }
            if(time < 20)
            {
                time++;
                return false;
            }
            return true;
        }
    }

}
