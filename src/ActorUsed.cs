/*
 * Tracks how many times a map actor can still be clicked for its configured output, and carries
 * out each click. The constructor calls Post, which reads useProduction_num from the actor's
 * ActorConfig. A value of -1 marks a repeatable actor: it starts with one use and gets more back
 * through a TickEvent that TickMin drives and that calls GrowUp. Used adds resources to
 * GameDataManager, spawns derived or random-quality actors, and spends a use, which may destroy
 * the actor. Any amount above storage capacity is kept in actor.lastIDCount for a later click.
 * Sprites whose names start with "hide" show whether a use is ready, and Serialize restores
 * usesLeft and rebinds the timer.
 */
using System;
using System.Linq;
using System.Xml;
using AstarClass;
using TMPro;
using Valvara.Manager;
using Valvara.UI;
using Valvara.Util;
using UnityEngine;

namespace Valvara
{
    public class ActorUsed
    {
        /// <summary>
        /// Remaining clicks. A non-repeatable actor starts at useProduction_num and can be
        /// destroyed once this reaches zero. Used sets it back to 1 whenever an overflow is stored,
        /// so the leftover can still be collected.
        /// </summary>
        public int usesLeft;
        private Actor actor;
        /// <summary>
        /// Refill timer. It is created only for repeatable actors (useProduction_num == -1) and
        /// stays null for the others.
        /// </summary>
        private TickEvent tickGrowUp;

        // 可触发度
        public float UseTimePer
        {
            // Readiness value: 1 while a use is available, otherwise the refill timer's
            // Progress(). Only repeatable actors have that timer.
            get
            {
                if (usesLeft > 0)
                {
                    return 1;
                }

                return tickGrowUp.Progress();
            }
        }

        public ActorUsed(Actor actor)
        {
            this.actor = actor;
            Post();
        }

        public void Post()
        {
            usesLeft = actor.GetConfig<ActorConfig>().useProduction_num;
            // A config value of -1 means unlimited refills, so the actor starts with a single
            // ready use instead of a negative count.
            if (usesLeft == -1) usesLeft = 1;

            if (actor.GetConfig<ActorConfig>().useProduction_num ==  -1)
            {
                // When the timer completes it calls GrowUp. TickMin advances it only while
                // usesLeft is zero, so a refill progresses only while the actor is empty.
                tickGrowUp = new TickEvent(actor.GetConfig<ActorConfig>().useTime, GrowUp,true);
            }
        }

        public void GrowUp()
        {
            // Gains one use, then refreshes the ready indicator: sprites named with a "hide"
            // prefix are enabled while usesLeft > 0 and disabled otherwise.
            usesLeft++;
            foreach (var render in actor.model.GetComponentsInChildren<SpriteRenderer>())
            {
                if (render.name.StartsWith("hide"))
                {
                    render.enabled = usesLeft > 0;
                }
            }
        }
        // 一分钟
        public void TickMin()
        {
            // 可以重复使用
            if (actor.GetConfig<ActorConfig>().useProduction_num == -1)
            {
                // Ticking only at zero keeps the refill timer still while a use is already
                // waiting.
                if (usesLeft == 0)
                {
                    tickGrowUp.Tick();
                }
            }
        }

        // 点击
        public void Used()
        {
            // A stored overflow from an earlier click makes this click collectable even when no
            // normal use is left.
            if (actor.lastIDCount != null && actor.lastIDCount.count > 0)
            {
                usesLeft = 1;
            }

            // 不能重复使用
            if (actor.GetConfig<ActorConfig>().useProduction_num != -1)
            {
                // A negative count on a non-repeatable actor is treated as one use.
                if (usesLeft < 0)
                {
                    usesLeft = 1;
                }
            }

            // With zero uses and no stored overflow, the click does nothing.
            if (usesLeft == 0) return;

            // surplus is how much of this click's output exceeds the warehouse cap. A positive
            // value is kept on this actor, or on a new outItem actor, for a later click. costUse
            // ensures the three consume blocks below take at most one use per click.
            int surplus = 0;
            // 消耗数量
            bool costUse = false;
            // 是否消耗生命
            bool costActor = false;
            int range;
            // 产出物
            if (actor.GetConfig<ActorConfig>().useProduction != null)
            {
                range = actor.GetConfig<ActorConfig>().useProduction.range.Value;

                switch (actor.GetConfig<ActorConfig>().useProduction.id)
                {
                    case "food":
                        // 食物仓库满
                        if (GameDataManager.CurrentInstance.FoodFull)
                        {
                            // When the warehouse is already full, the click returns before any use
                            // is spent, so the actor keeps its uses.
                            Manager.UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("FoodMax"));
                            return;
                        }

                        // Example: food 90, range 20 and FoodMax 100 give surplus 10. The HUD
                        // label later shows 20 - 10 = 10 as the gain, and 10 is stored for the
                        // next click. A zero or negative surplus means everything fit.
                        surplus = GameDataManager.CurrentInstance.food + range - GameDataManager.CurrentInstance.FoodMax;

                        Manager.AudioManager.Instance.Play(MusicManager.Instance.GetSound("foodclick"));
                        GameDataManager.CurrentInstance.AddFood(range);
                        break;
                    case "wood":
                        // 木材仓库满
                        if (GameDataManager.CurrentInstance.WoodFull)
                        {
                            Manager.UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("WoodMax"));
                            return;
                        }

                        surplus =  GameDataManager.CurrentInstance.wood + range - GameDataManager.CurrentInstance.WoodMax;

                        Manager.AudioManager.Instance.Play(MusicManager.Instance.GetSound("woodclick"));
                        GameDataManager.CurrentInstance.AddWood(range);
                        break;
                    case "stone":
                        // 石材仓库满
                        if (GameDataManager.CurrentInstance.StoneFull)
                        {
                            Manager.UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("StoneMax"));
                            return;
                        }

                        surplus = GameDataManager.CurrentInstance.stone + range - GameDataManager.CurrentInstance.StoneMax;

                        Manager.AudioManager.Instance.Play(MusicManager.Instance.GetSound("oreclick"));
                        GameDataManager.CurrentInstance.AddStone(range);
                        break;
                    // Diamonds have no capacity check, so surplus stays 0 for them.
                    case "diamond":
                        GameDataManager.CurrentInstance.AddDiamond(range);
                        break;
                }

                // 派生
                if (actor.GetConfig<ActorConfig>().useProduction.id.Contains("_"))
                {
                    var nodes = actor.mapManager.astarPath.AllNode.Where(x => x.nodeState == NodeState.Normal && x.canControl && x.actor == null);
                    // At least range.max free, controllable, unoccupied nodes are required before
                    // anything is spent. Otherwise the no-area message is shown and the use is
                    // kept.
                    if (nodes.Count() < actor.GetConfig<ActorConfig>().useProduction.range.max)
                    {
                        Manager.UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoArea"));
                        return;
                    }

                    // The use is spent, and a finished non-repeatable actor destroyed, before the
                    // spawn loop runs. The loop still takes actor.GetPos as the spawn origin.
                    if (!costActor)
                    {
                        if (!costUse)
                        {
                            usesLeft--;
                            costUse = true;
                        }

                        if (usesLeft <= 0)
                        {
                            if (actor.GetConfig<ActorConfig>().useProduction_num > -1)
                            {
                                // The actor is destroyed only when nothing overflowed, or when
                                // outItem is set so the overflow can move to a new outItem actor.
                                // Otherwise it stays to hold the surplus.
                                if (surplus <= 0 || !string.IsNullOrEmpty(actor.GetConfig<ActorConfig>().outItem))
                                {
                                    actor.Destory();
                                }
                            }
                        }
                    }

                    for (int i = 0; i < range; i++)
                    {
                        var useConfig = DefDatabase<ActorConfig>.GetNamed(actor.GetConfig<ActorConfig>().useProduction.id);
                        var node = actor.mapManager.astarPath.FindNearNodeArea(actor.GetPos, useConfig.size);
                        // If no free area of the spawned config's size lies near the actor, that
                        // spawn becomes a bubble at the actor's position instead.
                        if (node == null)
                        {
                            BubbleManager.CurrentInstance.Creat(useConfig, actor.GetPos);
                            continue;
                        }
                        var creatactor = ActorManager.CurrentInstance.CreatActor(useConfig, actor.GetPos, actor.mapManager);
                        // Each new actor appears at the source position and is then sent to its
                        // chosen node.
                        creatactor.SetTarget(node.position, true);
                        //动物出生进行特效
                        GameObject lightObj = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/light");
                        lightObj.transform.SetParent(creatactor.model.transform);
                        lightObj.transform.localPosition = Vector3.zero;
                    }
                }
                else
                {
                    switch (actor.GetConfig<ActorConfig>().useProduction.id)
                    {
                        case "purify":
                            // Purify adds the production value to the light achievement and
                            // creates a sun of the same value at the model's position.
                            int value = actor.GetConfig<ActorConfig>().useProduction.range.Value;
                            Valvara.Manager.AchievementManager.CurrentInstance.TaskAddByType<Achievement_Light>(value);
                            Valvara.Manager.SunManager.Instance.CreatSun(actor.model.transform.position, value);
                            break;
                        default:
                            var resourceLabel = Manager.UIManager.Instance.GetPanel<HUDPanel>().GetHUDLabel<ResourceHUDLabel>();
                            resourceLabel.Show(actor.GetConfig<ActorConfig>().useProduction.id, actor.GetPos);
                            // The label shows only what actually fit: surplus 10 from range 20
                            // reads as 10.
                            if (surplus > 0)
                            {
                                resourceLabel.value = range - surplus;
                            }
                            else
                            {
                                resourceLabel.value = range;
                            }

                            break;
                    }
                }
            }

            // Collects a stored overflow. The same capacity checks run against lastIDCount.count,
            // and surplus is recomputed, replacing any surplus from the production above. Example:
            // wood 95, stored 15 and WoodMax 100 give surplus 10, and the label shows 5.
            if (actor.lastIDCount != null)
            {
                switch (actor.lastIDCount.id)
                {
                    case "food":
                        // 食物仓库满
                        if (GameDataManager.CurrentInstance.FoodFull)
                        {
                            Manager.UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("FoodMax"));
                            return;
                        }

                        surplus = GameDataManager.CurrentInstance.food + actor.lastIDCount.count - GameDataManager.CurrentInstance.FoodMax;

                        Manager.AudioManager.Instance.Play(MusicManager.Instance.GetSound("foodclick"));
                        GameDataManager.CurrentInstance.AddFood(actor.lastIDCount.count);
                        break;
                    case "wood":
                        // 木材仓库满
                        if (GameDataManager.CurrentInstance.WoodFull)
                        {
                            Manager.UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("WoodMax"));
                            return;
                        }

                        surplus =  GameDataManager.CurrentInstance.wood + actor.lastIDCount.count - GameDataManager.CurrentInstance.WoodMax;

                        Manager.AudioManager.Instance.Play(MusicManager.Instance.GetSound("woodclick"));
                        GameDataManager.CurrentInstance.AddWood(actor.lastIDCount.count);
                        break;
                    case "stone":
                         // 石材仓库满
                        if (GameDataManager.CurrentInstance.StoneFull)
                        {
                            Manager.UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("StoneMax"));
                            return;
                        }

                        surplus = GameDataManager.CurrentInstance.stone + actor.lastIDCount.count - GameDataManager.CurrentInstance.StoneMax;

                        Manager.AudioManager.Instance.Play(MusicManager.Instance.GetSound("oreclick"));
                        GameDataManager.CurrentInstance.AddStone(actor.lastIDCount.count);
                        break;
                    case "diamond":
                        GameDataManager.CurrentInstance.AddDiamond(actor.lastIDCount.count);
                        break;
                }

                var dataHUD=Manager.UIManager.Instance.GetPanel<HUDPanel>().GetHUDLabel<PropHUDLabel>();
                dataHUD.Show(actor.GetPos);

                if (surplus > 0)
                {
                    dataHUD.value = actor.lastIDCount.count - surplus;
                }
                else
                {
                    dataHUD.value = actor.lastIDCount.count;
                    // lastIDCount is cleared only when the whole stored amount fit. On another
                    // overflow it stays, and its count is rewritten further down.
                    actor.lastIDCount = null;
                }
            }

            if (actor.GetConfig<ActorConfig>().randomQuality != null)
            {
                // A randomQuality entry's id is parsed as a quality number, and int.Parse throws
                // if it is not numeric. Its range.Value is how many animals to spawn. One config
                // whose combine starts with "animal_" and has that quality is picked for all of
                // them.
                var qualityEntry = actor.GetConfig<ActorConfig>().randomQuality.RandomElement();
                var value = qualityEntry.range.Value;
                int Quality = int.Parse(qualityEntry.id);

                var animalConfig = DefDatabase<ActorConfig>.AllDefs.Where(x => x.combine.StartsWith("animal_") && x.quality == Quality)
                    .RandomElement<ActorConfig>();

                var nodes = actor.mapManager.astarPath.AllNode.Where(x => x.nodeState == NodeState.Normal && x.canControl && x.actor == null);
                // This is the same free-node requirement as the derived branch, checked against
                // this entry's range.max.
                if (nodes.Count() < qualityEntry.range.max)
                {
                    Manager.UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoArea"));
                    return;
                }

                if (!costActor)
                {
                    if (!costUse)
                    {
                        usesLeft--;
                        costUse = true;
                    }

                    if (usesLeft <= 0)
                    {
                        if (actor.GetConfig<ActorConfig>().useProduction_num > -1)
                        {
                            if (surplus <= 0 || !string.IsNullOrEmpty(actor.GetConfig<ActorConfig>().outItem))
                            {
                                actor.Destory();
                            }
                        }
                    }
                }

                for (int i = 0; i < value; i++)
                {
                    var node = actor.mapManager.astarPath.FindNearNodeArea(actor.GetPos, animalConfig.size);
                    if (node == null)
                    {
                        BubbleManager.CurrentInstance.Creat(animalConfig, actor.GetPos);
                        continue;
                    }

                    var creatactor = ActorManager.CurrentInstance.CreatActor(animalConfig, actor.GetPos, actor.mapManager);
                    creatactor.SetTarget(node.position, true);
                }
            }

            // Final spend for clicks that reached neither spawn branch. costUse skips it when a
            // use was already taken above.
            if (!costActor)
            {
                if (!costUse)
                {
                    usesLeft--;
                    costUse = true;
                }

                if (usesLeft <= 0)
                {
                    if (actor.GetConfig<ActorConfig>().useProduction_num > -1)
                    {
                        if (surplus <= 0 || !string.IsNullOrEmpty(actor.GetConfig<ActorConfig>().outItem))
                        {
                            actor.Destory();
                        }
                    }
                }
            }

            // When the actor was just destroyed because outItem is set, a new outItem actor takes
            // the nearest fitting area. It holds the surplus as its own lastIDCount, shows it as
            // text and has one use. If no area fits, nothing is created. Otherwise this actor
            // keeps the surplus.
            if (surplus > 0)
            {
                if (actor.destory)
                {
                    var outConfig = DefDatabase<ActorConfig>.GetNamed(actor.GetConfig<ActorConfig>().outItem);
                    var node = actor.mapManager.astarPath.FindNearNodeArea(actor.GetPos, outConfig.size);
                    if (node != null)
                    {
                        var creatactor = ActorManager.CurrentInstance.CreatActor(outConfig, actor.GetPos, actor.mapManager);
                        creatactor.Occupy();
                        creatactor.lastIDCount = new IDCount();
                        creatactor.lastIDCount.id = actor.GetConfig<ActorConfig>().useProduction.id;
                        creatactor.lastIDCount.count = surplus;
                        creatactor.model.transform.Find("OutValue/Text (TMP)").GetComponent<TMP_Text>().text =
                            surplus.ToString();
                        creatactor.actorUsed.usesLeft = 1;
                    }
                }
                else
                {
                    if (actor.lastIDCount == null)
                    {
                        actor.lastIDCount = new IDCount();
                    }

                    // Without useProduction, the existing id is kept and only the count changes.
                    if (actor.GetConfig<ActorConfig>().useProduction != null)
                    {
                        actor.lastIDCount.id = actor.GetConfig<ActorConfig>().useProduction.id;
                    }

                    actor.lastIDCount.count = surplus;

                    actor.model.transform.Find("OutValue/Text (TMP)").GetComponent<TMP_Text>().text =
                        surplus.ToString();
                }

                // One use is reserved so the next click collects the stored surplus.
                usesLeft = 1;
            }

            // 可以重复使用
            if (actor.GetConfig<ActorConfig>().useProduction_num == -1)
            {
                // Refreshes the ready indicator after the click, using the same "hide" prefix rule
                // as GrowUp.
                foreach (var render in actor.model.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (render.name.StartsWith("hide"))
                    {
                        render.enabled = usesLeft > 0;
                    }
                }
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            // usesLeft is stored under "count" with default 0. Afterwards the "hide" sprites of a
            // repeatable actor are refreshed to match the value.
            Scribe.SerializeInt(rootNode, "count", ref usesLeft, 0);

            if (actor.GetConfig<ActorConfig>().useProduction_num == -1)
            {
                foreach (var render in actor.model.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (render.name.StartsWith("hide"))
                    {
                        render.enabled = usesLeft > 0;
                    }
                }
            }

            if (tickGrowUp != null)
            {
                // Points the refill timer's callback at this instance's GrowUp.
                tickGrowUp.SetCall(this.GrowUp);
            }
        }
    }
}
