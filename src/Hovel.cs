/*
 * An Actor that houses Animals in a Container. While any contained animal is marked inHovel,
 * Update shows the HUD label. TickMin counts minutes up to the config's rest_time, then releases
 * one such animal at the hovel's position with its power reset. After loading, CrossReference
 * removes each entry not marked inHovel, except a sleeping or idle animal whose job points to this
 * hovel. If that job points to another interactive, it first sets inHovel or inIdleInHovel.
 */
using UnityEngine;
using Valvara.Manager;
using System.Xml;
using System.Linq;
using Valvara.UI3D;
using Valvara.AI;

namespace Valvara
{
public class Hovel : Actor
{
    public Container container = new Container();
    public int time;

    HovelHUDLabel3D hudLabel;

    public Hovel()
    {
    }

    public Hovel(ModelConfig config, Vector2 pos, MapManager mapManager, int sun = 0) : base(config, pos, mapManager,
        sun)
    {
    }

    public void SleepModel(Model actor)
    {
        var animal = (Animal) actor;
        animal.Sleep();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // Prunes destroyed animals before the label check.
        container.Update();

        if (hudLabel != null)
        {
            if (container.Slots.Where(x => ((Animal) x).inHovel).Count() > 0)
            {
                hudLabel.gameObject.SetActive(true);
                hudLabel.Show(this);
            }
            else
                hudLabel.gameObject.SetActive(false);
        }
    }


    public override void TickMin()
    {
        base.TickMin();
        // With rest_time 3, occupied ticks raise time to 1, 2 and 3, and the fourth releases an
        // animal and resets time to 0; time is kept while no animal is inHovel.
        if (container.Slots.Where(x => ((Animal) x).inHovel).Count() > 0)
        {
            if (time < GetConfig<ActorConfig>().rest_time)
            {
                time++;
                return;
            }

            time = 0;
            RemoveModel();
        }
    }

    void RemoveModel()
    {
        try
        {
            for (int i = 0; i < container.Slots.Count; i++)
            {
                if (container.Slots[i] != null && ((Animal) container.Slots[i]).inHovel)
                {
                    container.Slots[i].model.transform.position = GetPos;
                    ((Animal) container.Slots[i]).ResetPower();
                    container.Slots[i].beContainer = null;
                    container.Slots.RemoveAt(i);
                    i--;
                    // Only the first matching animal is released per call.
                    break;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    protected override void Post()
    {
        base.Post();
        // The HUD label is optional; without a HUDLabel child hudLabel stays null and Update skips
        // it.
        if (model.transform.Find("HUDLabel") != null)
            hudLabel = model.transform.Find("HUDLabel").GetComponent<HovelHUDLabel3D>();
    }

    public override void OnCombine(AstarClass.Node node)
    {
        base.OnCombine(node);
        foreach (var actor in container.Slots)
        {
            var animal = ((Animal)actor);
            // Contained animals are moved to the merge node along with the hovel.
            animal.model.transform.position = node.position;
        }
    }

    public override void Destory()
    {
        base.Destory();
        // Every slot is cast to Animal and has its state cleared, and then the list is emptied
        // directly rather than through Container.RemoveModel.
        for (int i = 0; i < container.Slots.Count; i++)
        {
            ((Animal) container.Slots[i]).ClearState();
        }
        container.Slots.Clear();

    }

    public override void Serialize(XmlElement rootNode)
    {
        base.Serialize(rootNode);
        Scribe.SerializeInt(rootNode, "time", ref time);
        // The container is saved under its own Container child of this thing's element.
        container.Serialize(FileManager.Instance.GetNode(rootNode, "Container", null));
    }

    public override void CrossReference()
    {
        base.CrossReference();
        container.CrossReference();
        for (int i = 0; i < container.Slots.Count; i++)
        {
            if (!((Animal) container.Slots[i]).inHovel)
            {
                if (container.Slots[i].acceptJobManager.GetJob is JobSleep)
                {
                    if (((JobSleep) container.Slots[i].acceptJobManager.GetJob).FindJobMonitor(0).interactive != this)
                    {
                        ((Animal) container.Slots[i]).inHovel = true;
                        container.RemoveModel(container.Slots[i]);
                        // Stepping i back after each removal keeps the next slot from being
                        // skipped.
                        i--;
                    }
                }
                else if (container.Slots[i].acceptJobManager.GetJob is JobIdleInHovel)
                {
                    if (((JobIdleInHovel) container.Slots[i].acceptJobManager.GetJob).FindJobMonitor(0).interactive !=
                        this)
                    {
                        ((Animal) container.Slots[i]).inIdleInHovel = true;
                        container.RemoveModel(container.Slots[i]);
                        i--;
                    }
                }
                else
                {
                    container.RemoveModel(container.Slots[i]);
                    i--;
                }
            }
        }
    }
}

}
