/*
 * Represents one expedition to a map. The constructor claims a free marker under the terrain's
 * "Mappoint" object and shows the map's icon there. StartWork sends animals off with an exploring
 * job, and TickMin counts minutes up to the map's configured time, then marks the expedition
 * complete and releases the animals. Loading runs in two phases: Serialize reads the plain values
 * and keeps the XML node, and CrossReference later resolves the saved animal ids and restores the
 * marker.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Valvara.UI;
using Valvara.Util;

namespace Valvara.Manager;

public class Exploringly
{
    public string map;
    public List<Animal> animals = new();
    public List<AnimalConfig> animalConfigs = new();
    public int posIndex;
    public ExploringlyState state;
    private XmlElement rootNode;
    public int time; // 时间刻

    /// <summary>
    /// Used when loading; Serialize fills the fields afterwards.
    /// </summary>
    public Exploringly()
    {
    }

    public Exploringly(string map)
    {
        this.map = map;
        // 显示地图
        for(var i = 0; i < TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.Find("Mappoint").childCount; i++)
        {
            // The first inactive marker is claimed. If every marker is already active, nothing is
            // shown and posIndex stays 0.
            if(TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.Find("Mappoint").GetChild(i).gameObject.activeInHierarchy)
            {
                continue;
            }

            TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.Find("Mappoint").GetChild(i).gameObject.SetActive(true);
            TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.Find("Mappoint").GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().sprite = DefDatabase<MapConfig>.GetNamed(map).Icon;
            posIndex = i;
            break;
        }
    }


    // 开始探索
    public void StartWork(List<Animal> animals)
    {
        state = ExploringlyState.Accept;
        foreach(var animal in animals)
        {
            this.animals.Add(animal);
            animal.acceptJobManager.SetJob(new JobExploringly(animal));
            animalConfigs.Add(animal.GetConfig<AnimalConfig>());
            // An animal inside a container is taken out of it before its model is hidden.
            if(animal.inHovel && animal.beContainer != null)
            {
                animal.beContainer.RemoveModel(animal);
            }

            animal.inHovel = false;
            animal.inIdleInHovel = false;
            animal.model.SetActive(false);
        }

        UIManager.Instance.GetPanel<ExploringlyPanel>().NeedRefresh();
    }

    public void TickMin()
    {
        if(state != ExploringlyState.Accept)
        {
            return;
        }

        var mapConfig = DefDatabase<MapConfig>.GetNamed(map);
        // With a map time of 30, calls raise time from 0 to 30 and the next call completes the
        // expedition. Until then, any animal that lost its exploring job is given a new one and
        // hidden again.
        if(time < mapConfig.time)
        {
            time++;
            foreach(var animal in animals)
            {
                if(animal.acceptJobManager.GetJob != null && animal.acceptJobManager.GetJob is JobExploringly)
                {
                    continue;
                }

                // 保险写法
                animal.acceptJobManager.ClearJob();
                animal.acceptJobManager.SetJob(new JobExploringly(animal));
                animal.model.SetActive(false);
            }

            return;
        }

        time = mapConfig.time;
        state = ExploringlyState.Complete;
        UIManager.Instance.GetPanel<ExploringlyPanel>().NeedRefresh();
        foreach(var animal in animals)
        {
            // Completion clears each animal's state and empties animals, while animalConfigs keeps
            // the record of who went.
            animal.ClearState();
        }

        animals.Clear();
    }

    // 探索进度
    public float TimePer => time / (float)DefDatabase<MapConfig>.GetNamed(map).time;

    public bool HaveAnimal(Animal animal)
    {
        return animals.Contains(animal);
    }

    public void Serialize(XmlElement rootNode)
    {
        // Kept so that CrossReference can read the animal ids again once every animal exists.
        this.rootNode = rootNode;
        Scribe.SerializeString(rootNode, "map", ref map);
        Scribe.SerializeEnum(rootNode, "state", ref state);
        Scribe.SerializeIdList(rootNode, "animals", ref animals);
        Scribe.SerializeInt(rootNode, "time", ref time);
        Scribe.SerializeInt(rootNode, "posIndex", ref posIndex);
        Scribe.SerializeConfigList(rootNode, "actorConfigs", ref animalConfigs);
    }

    /// <summary>
    /// 读档第二阶段
    /// </summary>
    public void CrossReference()
    {
        Scribe.SerializeIdList(rootNode, "animals", ref animals);
        TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.Find("Mappoint").GetChild(posIndex).gameObject.SetActive(true);
        TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.Find("Mappoint").GetChild(posIndex).GetChild(0).GetComponent<SpriteRenderer>().sprite = DefDatabase<MapConfig>.GetNamed(map).Icon;
        for(var i = 0; i < animals.Count; i++)
        {
            // Ids that no longer resolve to an animal come back as null and are dropped.
            if(animals[i] == null)
            {
                animals.RemoveAt(i);
                i--;
            }
            else
            {
                animals[i].model.SetActive(false);
            }
        }
    }

    public void Destory()
    {
        // Hides the marker this expedition claimed.
        TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.Find("Mappoint").GetChild(posIndex).gameObject.SetActive(false);
    }
}
