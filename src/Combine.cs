/*
 * Runs one merge of same-config actors onto a map node. The constructor copies the actor list,
 * picks the target node, releases each actor's occupancy and node mask and sends them all toward
 * that node. Update then lets deltaTime accumulate to 0.1 before calling Complete once. Complete
 * consumes whole groups of actors and spawns products: animals, actors, or bubbles when no space
 * is free. It may also grant sun and an achievement, and it moves leftover actors back onto free
 * nodes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Valvara.Manager;
using Valvara.UI;
using Valvara.AI;
using Valvara.Util;

namespace Valvara
{
    public class Combine
    {
        public bool complete;
        float time;
        ActorConfig actorConfig;
        List<Actor> actorList;
        AstarClass.Node node;
        List<Actor> cacheActorList = new List<Actor>();
        List<AstarClass.Node> cacheNodeList = new List<AstarClass.Node>();
        MapManager mapManager;

        public Combine(List<Actor> actorList, AstarClass.Node node)
        {
            mapManager = GlobalMapManager.CurrentInstance.CurMapManager;
            actorConfig = actorList[0].GetConfig<ActorConfig>();
            // A copy, so later changes to the caller's list do not affect this merge.
            this.actorList = new List<Actor>();
            for (int i = 0; i < actorList.Count; i++)
            {
                this.actorList.Add(actorList[i]);
            }

            // If the given node holds an actor of another config, a nearby node holding an actor
            // of the merged config is searched for instead; an empty node or a matching actor
            // keeps the given node.
            if (node.actor != null && node.actor.config != actorList[0].config)
            {
                this.node = mapManager.astarPath.FindNearNode(node.position, (x) =>
                {
                    return x.actor != null && x.actor.config == actorList[0].config;
                });
            }
            else
            {
                this.node = node;
            }
            for (int i = 0; i < actorList.Count; i++)
            {
                actorList[i].ClearOccupy();
            }

            foreach (var actor in actorList)
            {
                actor.UnlockNodeMask();
            }

            foreach (var actor in actorList)
            {
                actor.SetTarget(this.node.position, false);
            }
        }

        public void Update(float deltaTime)
        {
            if (!complete)
            {
                // time only grows until it reaches 0.1; after Complete the complete flag keeps it
                // from running again.
                if (time < 0.1f)
                {
                    time += deltaTime;
                }
                else
                {
                    Complete();
                }
            }
        }

        void Complete()
        {
            cacheActorList.Clear();
            cacheNodeList.Clear();
            GameObject remixStar = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/remixstar");
            GameObject kuang = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/kuang");
            remixStar.transform.position = node.position;
            kuang.transform.position = node.position;
            GameObject.Destroy(remixStar, 5f);
            GameObject.Destroy(kuang, 5f);
            AudioManager.Instance.Play(MusicManager.Instance.GetSound("hecheng"), null);
            complete = true;
            //获取生成该物品所需的硬币数量
            int totalCoinCount = actorList.Count / CombineManager.Instance.LinkMinCount(actorList.Count);
            //获取生成该物品所需的Link总数量
            int totalLinkCount = totalCoinCount * CombineManager.Instance.LinkMinCount(actorList.Count);
            //超过5个物品重混增加区分度
            int multiple = actorList.Count >= 5 ? 2 : 1;

            //销毁重混所用碎片
            for (int i = 0; i < totalLinkCount; i++)
            {
                // The first totalLinkCount actors are consumed. With 7 actors and a LinkMinCount
                // of 3, totalCoinCount is 7 / 3 = 2 by integer division and totalLinkCount is 6.
                // Since multiple is 2, 6 actors are consumed, 4 products are made and 1 actor is
                // left over.
                actorList[i].OnCombine(node);
                actorList[i].OnlyDestory();
            }

            // Only the unconsumed remainder stays in actorList, for the placement loop further
            // down.
            actorList = actorList.Skip(totalLinkCount).ToList();

            //计算重混产物数量
            int productCount = totalCoinCount * multiple; //天青薄分类
            // The extra Great effect appears only when a merge yields more than one product.
            if (productCount > 1)
            {
                GameObject greatParticle = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/Great");

                greatParticle.transform.position = node.position + Vector2.up * 0.2f;

                GameObject.Destroy(greatParticle, 5f);
            }

            // Configs whose combine name starts with animal produce animals instead of actors and
            // grant no sun.
            if (!actorConfig.combine.StartsWith("animal"))
            {
                var config = DefDatabase<ActorConfig>.GetNamed(actorConfig.combine);
                if (config.remixProduction != null)
                {
                    // Sun and the light achievement scale with the product count; a range value of
                    // 3 with 4 products gives 12.
                    var count = config.remixProduction.range.Value * productCount;
                    TransientSingleton<AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Light>(
                        new object[] {count});
                    SunManager.Instance.CreatSun(node.position, count);
                }
            }

            for (int i = 0; i < productCount; i++)
            {
                if (actorConfig.combine.StartsWith("animal"))
                {
                    TransientSingleton<AnimalManager>.CurrentInstance.CreatAnimal(
                        DefDatabase<AnimalConfig>.GetNamed(actorConfig.combine), node.position);
                    if (UIManager.Instance.GetPanel<AnimalCombinePanel>().IsShowing)
                        UIManager.Instance.GetPanel<AnimalCombinePanel>().NeedRefresh();
                    continue;
                }

                var actorConfigNamed = DefDatabase<ActorConfig>.GetNamed(actorConfig.combine);
                var freeNode = mapManager.astarPath.FindNearNodeArea(node, actorConfigNamed.size);
                // With no free area big enough, the product drops as a bubble at a slightly random
                // spot near the node instead of becoming an actor.
                if (freeNode == null)
                {
                    BubbleManager.CurrentInstance.Creat(actorConfigNamed, node.position + Random.insideUnitCircle * 0.1f);
                    continue;
                }

                var actor = ActorManager.CurrentInstance.CreatActor(actorConfigNamed, node.position, mapManager);

                actor.SetTarget(freeNode.position, true);
                actor.Occupy(freeNode.position);
                cacheActorList.Add(actor);
                cacheNodeList.Add(freeNode);
            }

            //创建与原合成源同类的产物
            for (int i = 0; i < actorList.Count; i++)
            {
                var freeNode = mapManager.astarPath.FindNearNodeArea(node, actorList[i].GetConfig<ActorConfig>().size);
                // A leftover actor with nowhere to go becomes a bubble, and its own object is
                // destroyed.
                if (freeNode == null)
                {
                    BubbleManager.CurrentInstance.Creat(actorList[i].config, node.position + Random.insideUnitCircle * 0.1f);
                    actorList[i].OnlyDestory();
                    //没有空闲的区域 掉落气泡直接毁灭
                    continue;
                }

                // Resets the sprite tint of leftover actors to white.
                foreach (var render in actorList[i].model.GetComponentsInChildren<SpriteRenderer>())
                {
                    render.color = Color.white;
                }

                actorList[i].SetTarget(node.position, freeNode.position, true);
                actorList[i].Occupy(freeNode.position);
                cacheActorList.Add(actorList[i]);
                cacheNodeList.Add(freeNode);
            }

            // Each actor was recorded with its chosen node, so this loop can pass that exact
            // position to ClearOccupy once all placements are done.
            for (int i = 0; i < cacheActorList.Count; i++)
            {
                cacheActorList[i].ClearOccupy(cacheNodeList[i].position);
            }

            // Reports a Combine step for this config to DirectionManager.
            DirectionManager.CurrentInstance.Next(actorConfig, "Combine");
        }
    }
}
