/*
 * Gives an actor the timed behaviours its config enables: growing into another config, splitting
 * copies onto free nodes around its footprint, and filling preview slots that a click turns into
 * real actors. A double click instead opens a box into its drop list. Post builds one tick event
 * per enabled behaviour and registers a production job. TickMin advances those events only on the
 * main map, while weather allows it and the actor does not need sun. The preview objects in
 * productions are the shared state: AutoProduction, NewActor and Serialize fill slots, OnClick
 * empties them, and ShowModel toggles sprites to match.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 组件：出生演化
    /// <para> 各种自带的功能，把这些功能都加在个角色身上，取决于角色配置支持哪个功能</para>
    /// </summary>
    public class ActorSpawn
    {
        private Actor actor;
        //成长时间控制
        private Util.TickEvent tickGrowUp;
        //分裂时间控制
        private Util.TickEvent tickSeparate;
        //自动生产时间控制
        private Util.TickEvent tickAutoProduction;
        //自动生产的预览模型
        private GameObject[] productions;

        //分裂上限
        private int separate;

        //================特殊部分
        private List<Actor> cacheActorList = new List<Actor>();
        /// <summary>
        /// Scratch lists for DoubleClick, pairing each spawned drop with the node it took.
        /// </summary>
        private List<AstarClass.Node> cacheNodeList = new List<AstarClass.Node>();
      
        public ActorSpawn(Actor actor)
        {
            this.actor = actor;     
            // Creates one preview slot per configured auto product; null marks an empty slot.
            productions = new GameObject[actor.GetConfig<ActorConfig>().autoProduction_num];
            boxDrops = new List<string>();
            //箱子中的物品随机产生
            if(actor.GetConfig<ActorConfig>().boxRandom > 0)
            {
                for (int i = 0; i < actor.GetConfig<ActorConfig>().boxRandom; i++)
                {
                    boxDrops.Add(actor.GetConfig<ActorConfig>().boxItem1.RandomElement());
                }
                      
                for (int i = 0; i < actor.GetConfig<ActorConfig>().boxRandom; i++)
                {
                    boxDrops.Add(actor.GetConfig<ActorConfig>().boxItem2.RandomElement());
                }

                var custom = actor.GetConfig<ActorConfig>().boxSpecial;
                for (int i = 0; i < custom.range.Value; i++)
                {
                    boxDrops.Add(custom.id);
                }
            }


            Post();
        }
        public void Post()
        {
            if (actor.GetConfig<ActorConfig>().growUp != null)
            {
                // A tick event is created only when its config entry exists; the others stay null
                // and are skipped in TickMin and Serialize.
                tickGrowUp = new TickEvent(actor.GetConfig<ActorConfig>().growUp.count, GrowUp, false);
            }
            if (actor.GetConfig<ActorConfig>().separate != null)
            {
                tickSeparate = new TickEvent(actor.GetConfig<ActorConfig>().separate.count, Separate);
                // A separate_num of -1 or less leaves splitting unlimited; otherwise it is the
                // number of splits before the actor is destroyed.
                if (actor.GetConfig<ActorConfig>().separate_num > -1)
                {
                    separate = actor.GetConfig<ActorConfig>().separate_num;
                }
            }
            if (actor.GetConfig<ActorConfig>().autoProduction != null)
            {
                tickAutoProduction = new TickEvent(actor.GetConfig<ActorConfig>().autoProduction.count, AutoProduction);
            }
            if (actor.GetConfig<ActorConfig>().production != null)
            {
                // Actors with a production config get a production job registered with their job
                // manager.
                JobProduction jobProduction = new JobProduction(this.actor);
                this.actor.acceptJobManager.SetJob(jobProduction);
              
            }
        }
        public void NewActor()
        {
            // Fills every slot with a preview, whereas AutoProduction fills one slot per tick.
            for (int i = 0; i < productions.Length; i++)
            {
                ActorConfig config = Manager.DefDatabase<ActorConfig>.GetNamed(this.actor.GetConfig<ActorConfig>().autoProduction.id);
                // Looks for the anchor at Model/SpawnAnchor and falls back to a SpawnAnchor under
                // Model's first child. Slot i's preview is parented to the i-th child of the
                // anchor's first child, so that child must have at least one child per slot.
                Transform anchor = this.actor.model.transform.Find("Model/SpawnAnchor");
                if(anchor == null)
                {
                    anchor = this.actor.model.transform.Find("Model").GetChild(0).Find("SpawnAnchor");
                }
                GameObject model = GameObject.Instantiate(config.Model, anchor.GetChild(0).GetChild(i));
                model.transform.localScale = Vector3.one * 1f;
                model.transform.localPosition = Vector3.zero;
                // The preview's Area child is hidden and any Click child is disabled, so the
                // preview is shown without them.
                model.transform.Find("Area").gameObject.SetActive(false);
                if (model.transform.Find("Click") != null)
                {
                    model.transform.Find("Click").gameObject.SetActive(false);
                }
                productions[i] = model;
            }          
            ShowModel(true);
        }
        //成长
        private void GrowUp()
        {
            actor.GrowUp(Manager.DefDatabase<ActorConfig>.GetNamed(actor.GetConfig<ActorConfig>().growUp.id));
        }
        //------------------------所有分离接口
        //能否分离
        public bool CanSeparate()
        {
            // Treats the actor's node as the lowest x and y corner of its footprint and checks the
            // ring of nodes one step outside it.
            var node = actor.mapManager.astarPath.GetNode(actor.GetPos);
            var size = actor.GetConfig<ActorConfig>().size;
            Vector2Int startPos = Vector2Int.zero;

            startPos = new Vector2Int(node.x - 1, node.y - 1);

            // For size (2,2) at node (5,5), the ring runs from (4,4) to (7,7): rows y=4 and y=7
            // for x 4–7, then columns x=4 and x=7 for y 5–6, twelve nodes in all.
            for (int i = startPos.x; i < startPos.x + size.x + 2; i++)
            {
                var result = actor.mapManager.astarPath.GetNode(i, startPos.y);
                if (CanSeparate(result)) { return true; }
                result = actor.mapManager.astarPath.GetNode(i, startPos.y + size.y + 2 - 1);
                if (CanSeparate(result)) { return true; }
            }

            // The columns skip the corner rows already covered above.
            for (int i = startPos.y + 1; i < startPos.y + size.y + 1; i++)
            {
                var result = actor.mapManager.astarPath.GetNode(startPos.x, i);
                if (CanSeparate(result)) { return true; }
                result = actor.mapManager.astarPath.GetNode(startPos.x + size.x + 2 - 1, i);
                if (CanSeparate(result)) { return true; }
            }
            return false;
        }
        private bool CanSeparate(AstarClass.Node node)
        {
            //判断位置是否合法
            if (node != null)
            {
                // A node is free when its state is Normal or DirMask and no actor stands on it; a
                // null node counts as not free.
                if (node.nodeState == AstarClass.NodeState.Normal || node.nodeState == AstarClass.NodeState.DirMask)
                {
                    if (node.actor == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        //进行分离
        private void Separate()
        {
            var node = actor.mapManager.astarPath.GetNode(actor.GetPos);
            var size = actor.GetConfig<ActorConfig>().size;
            Vector2Int startPos = Vector2Int.zero;
            
            startPos = new Vector2Int(node.x - 1, node.y - 1);

            for (int i = startPos.x; i < startPos.x + size.x + 2; i++)
            {
                var result = actor.mapManager.astarPath.GetNode(i, startPos.y);
                if(Separate(result)) { return; }
                result = actor.mapManager.astarPath.GetNode(i, startPos.y + size.y + 2 - 1);
                if (Separate(result)) { return; }
            }

            // Scans the same ring as CanSeparate, but this column bound also reaches the top row,
            // so the two top corners are checked again. The first free node gets the split and
            // ends the scan.
            for (int i = startPos.y + 1; i < startPos.y + size.y + 2; i++)
            {
                var result = actor.mapManager.astarPath.GetNode(startPos.x, i);
                if (Separate(result)) { return; }
                result = actor.mapManager.astarPath.GetNode(startPos.x + size.x + 2 - 1, i);
                if (Separate(result)) { return; }
            }
        }
        private bool Separate(AstarClass.Node node)
        {
            //判断位置是否合法
            if (node != null)
            {
                if (node.nodeState == AstarClass.NodeState.Normal || node.nodeState == AstarClass.NodeState.DirMask)
                {
                    //生成实体
                    if (node.actor == null)
                    {
                        // The new actor starts at this actor's position and slides to the node
                        // with place false. Occupy claims the node right away, so the move does no
                        // search when it arrives.
                        Actor newActor = Manager.TransientSingleton<Manager.ActorManager>.CurrentInstance.CreatActor(Manager.DefDatabase<ActorConfig>.GetNamed(this.actor.GetConfig<ActorConfig>().separate.id), actor.model.transform.position, actor.mapManager);
                        newActor.SetTarget(node.position, false);
                        newActor.Occupy(node.position);
                        // With separate_num 3, the third successful split destroys this actor;
                        // unlimited configs skip the count.
                        if (actor.GetConfig<ActorConfig>().separate_num > -1)
                        {
                            separate--;
                            if (separate == 0)
                            {
                                this.actor.Destory();
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        //自动生产
        private void AutoProduction()
        {
            // Fills only the first empty slot on each tick and shows the preview; TickMin stops
            // ticking this once every slot holds a preview.
            for (int i = 0; i < productions.Length; i++)
            {
                if (productions[i] == null)
                {
                    ActorConfig config = Manager.DefDatabase<ActorConfig>.GetNamed(this.actor.GetConfig<ActorConfig>().autoProduction.id);
                    Transform anchor = this.actor.model.transform.Find("Model/SpawnAnchor");
                    if (anchor == null)
                    {
                        anchor = this.actor.model.transform.Find("Model").GetChild(0).Find("SpawnAnchor");
                    }
                    GameObject model = GameObject.Instantiate(config.Model, anchor.GetChild(0).GetChild(i));
                    model.transform.localScale = Vector3.one * 1f;
                    model.transform.localPosition = Vector3.zero;
                    model.transform.Find("Area").gameObject.SetActive(false);
                    if (model.transform.Find("Click") != null)
                    {
                        model.transform.Find("Click").gameObject.SetActive(false);
                    }
                    productions[i] = model;
                    ShowModel(true);
                    break;
                }
            }
        }
        private void ShowModel(bool show)
        {
            //果汁机显示/隐藏
            if (this.actor.GetConfig<ActorConfig>().id.StartsWith("juicer_"))
            {
                var spriteRenderers = this.actor.model.GetComponentsInChildren<SpriteRenderer>();
                foreach (var renderer in spriteRenderers)
                {
                    if (renderer.name.StartsWith("hide"))
                    {
                        renderer.enabled = !show;
                    }
                }
            }
        }
        public void TickMin()
        {
            // Nothing grows, splits or produces off the main map, while weather is not allowed, or
            // while the actor needs sun.
            if(actor.mapManager != Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.MainMap)
            {
                return;
            }
            if (Manager.TransientSingleton<Manager.DirectionManager>.CurrentInstance.CanWeather && !(actor.NeedSun))
            {
                if (tickGrowUp!=null)
                {
                    tickGrowUp.Tick();
                }
                if (tickSeparate != null)
                {
                    tickSeparate.Tick();
                }
                if (tickAutoProduction != null && !ProductionIsFull)
                {
                    tickAutoProduction.Tick();
                }
            }
        }
        private bool ProductionIsFull
        {
            get
            {
                // With zero slots this reports full, so auto production never ticks;
                // ProductionIsEmpty likewise reports empty.
                for (int i = 0; i < productions.Length; i++)
                {
                    if(productions[i] == null) { return false; }
                }
                return true;
            }
        }
        public bool ProductionIsEmpty
        {
            get
            {
                for (int i = 0; i < productions.Length; i++)
                {
                    if (productions[i] != null) { return false; }
                }
                return true;
            }
        }
        public float AutoProductionPer { get
            {
                // Progress toward the next preview is reported only while every slot is empty; any
                // held preview reads as 1.
                if(ProductionIsEmpty)
                {
                    return tickAutoProduction.Progress();
                }
                return 1f;
            }
        }
        public float SeparatePer
        {
            get { return tickSeparate.Progress(); }
        }
        public void OnClick()
        {
            // Each click harvests one preview, the first filled slot. It becomes a real actor that
            // moves from this actor to the nearest free area for the product's size and, with
            // place true, occupies it on arrival.
            if(!ProductionIsEmpty)
            {
                for (int i = 0; i < productions.Length; i++)
                {
                    if (productions[i] != null)
                    {                      
                        var config = Manager.DefDatabase<ActorConfig>.GetNamed(this.actor.GetConfig<ActorConfig>().autoProduction.id);
                        var result = actor.mapManager.astarPath.FindNearNodeArea(this.actor.model.transform.position, config.size);
                        if(result == null)
                        {
                            // With no free area, the message is shown, the preview stays in its
                            // slot, and the Next call below is skipped.
                            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<UI.GameMessagePanel>().Show(Manager.StringList.Get("NoArea"));
                            return;
                        }
                        GameObject.Destroy(productions[i]);
                        productions[i] = null;
                        var newActor = Manager.TransientSingleton<Manager.ActorManager>.CurrentInstance.CreatActor(config, actor.model.transform.position, actor.mapManager);                      
                        newActor.SetTarget(result.position, true);
                        break;
                    }
                }
                if (ProductionIsEmpty)
                {
                    ShowModel(false);
                }
                // Reached only after a preview has been turned into an actor.
                Manager.TransientSingleton<Manager.DirectionManager>.CurrentInstance.Next(actor.GetConfig<ActorConfig>(), "Production");
            }
        }
        private List<string> boxDrops;
        public void DoubleClick()
        {
            if(boxDrops.Count > 0)
            {
                // Counts the single free, controllable, empty nodes across the whole map and
                // refuses to open the box if there are fewer of them than drops.
                if(actor.mapManager.astarPath.AllNode.Where(x=>x.nodeState == AstarClass.NodeState.Normal && x.canControl == true && x.actor == null).Count() < boxDrops.Count)
                {
                    Manager.Singleton<Manager.UIManager>.Instance.GetPanel<UI.GameMessagePanel>().Show(Manager.StringList.Get("NoArea"));
                    return;
                }
                cacheActorList.Clear();
                cacheNodeList.Clear();
                //先生成，再安排位置
                foreach (var item in this.boxDrops)
                {                  
                    var config = Manager.DefDatabase<ActorConfig>.GetNamed(item);
                    var result = actor.mapManager.astarPath.FindNearNodeArea(this.actor.model.transform.position, config.size);
                    if (result == null)
                    {
                        // A drop with no nearby area becomes a bubble at the box instead of an
                        // actor.
                        Manager.TransientSingleton<Manager.BubbleManager>.CurrentInstance.Creat(config, actor.model.transform.position);
                        continue;
                    }
                    var newActor = Manager.TransientSingleton<Manager.ActorManager>.CurrentInstance.CreatActor(config, actor.model.transform.position, actor.mapManager);
                    newActor.SetTarget(result.position, true);
                    // Occupying at once marks the node taken before later drops in this loop
                    // search. The loop below releases every reservation, so each mover, placing on
                    // arrival, claims its node itself.
                    newActor.Occupy(result.position);
                    cacheActorList.Add(newActor);
                    cacheNodeList.Add(result);
                }

                for (int i = 0; i < cacheActorList.Count; i++)
                {
                    cacheActorList[i].ClearOccupy(cacheNodeList[i].position);
                }
                // The box is destroyed only after its drops are handed out; an empty drop list
                // leaves it alone.
                actor.Destory();
            }
        }
        public void Serialize(XmlElement rootData)
        {
            if (Manager.Scribe.mode == Manager.LoadSaveMode.Load)
            {
                // On load, the flags are read with the configured slot count, and a preview is
                // rebuilt, as NewActor builds them, for each slot marked true.
                bool[] haveProduction = new bool[this.actor.GetConfig<ActorConfig>().autoProduction_num];
                Manager.Scribe.SerializeArray(rootData, "haveProduction", ref haveProduction);
                for (int i = 0; i < productions.Length; i++)
                {
                    if (haveProduction[i])
                    {
                        ActorConfig config = Manager.DefDatabase<ActorConfig>.GetNamed(this.actor.GetConfig<ActorConfig>().autoProduction.id);
                        Transform anchor = this.actor.model.transform.Find("Model/SpawnAnchor");
                        if (anchor == null)
                        {
                            anchor = this.actor.model.transform.Find("Model").GetChild(0).Find("SpawnAnchor");
                        }
                        GameObject model = GameObject.Instantiate(config.Model, anchor.GetChild(0).GetChild(i));
                        model.transform.localScale = Vector3.one * 1f;
                        model.transform.localPosition = Vector3.zero;
                        model.transform.Find("Area").gameObject.SetActive(false);
                        if (model.transform.Find("Click") != null)
                        {
                            model.transform.Find("Click").gameObject.SetActive(false);
                        }
                        productions[i] = model;
                    }
                }
            }         
            else
            {
                bool[] haveProduction = new bool[productions.Length];
                for (int i = 0; i < productions.Length; i++)
                {
                    // On save, each slot records only whether it holds a preview.
                    haveProduction[i] = productions[i] != null;
                }
                Manager.Scribe.SerializeArray(rootData, "haveProduction", ref haveProduction);
            }
            // Both modes re-attach this instance's methods as the tick callbacks.
            if (tickGrowUp != null) tickGrowUp.SetCall(GrowUp);
            if (tickSeparate != null) tickSeparate.SetCall(Separate);
            if (tickAutoProduction != null) tickAutoProduction.SetCall(AutoProduction);
            // separate is read or written in either mode, and the juicer sprites are then set to
            // match whether any preview exists.
            Manager.Scribe.SerializeInt(rootData, "separate", ref separate);
            ShowModel(!ProductionIsEmpty);
        }
    }
}
