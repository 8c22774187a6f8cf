/*
 * Holds a list of Models up to a slot count, optionally tied to a storage Model. When an entry is
 * added as owned, its beContainer points back here; the removal paths clear it, and Update prunes
 * entries flagged destory. Saving writes the list as ids plus a parallel flag list. Loading is
 * split in two: Serialize only keeps the XML node and reads the scalar fields, and CrossReference
 * then resolves the ids and restores the back-references.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Valvara.Manager;

namespace Valvara
{

public class Container
{
    public bool exit;
    Model storage;
    protected int maxCount;
    protected List<Model> list;

    public Model GetStorage => storage;

    /// <summary>
    /// maxCount defaults to int.MaxValue, so an unlimited container is never full and FreeSlot
    /// stays large.
    /// </summary>
    public virtual bool IsFull => list.Count >= maxCount;

    public virtual bool IsEmpty => list.Count == 0;

    public virtual int FreeSlot => maxCount - list.Count;

    public int Value => list.Count;

    public int MaxSlot => maxCount;

    public virtual bool Have(Model thing)
    {
        return list.Contains(thing);
    }

    public virtual void RemoveModel(Model thing)
    {
        try
        {
            // beContainer is cleared only if the model was actually in the list.
            if (list.Remove(thing))
            {
                thing.beContainer = null;
            }
        }
        catch
        {
            Debug.Log("未找到要移除的资源");
        }
    }

    /// <summary>
    /// An index out of range throws inside the try and is only logged.
    /// </summary>
    public virtual void RemoveModel(int index)
    {
        try
        {
            list[index].beContainer = null;
            list.RemoveAt(index);
        }
        catch
        {
            Debug.Log("未找到要移除的资源");
        }
    }

    public virtual void Update()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].destory)
            {
                // Stepping i back after RemoveAt keeps the next element from being skipped: with
                // [A, B, C] and B destroyed, C moves to index 1 and is checked next.
                list.RemoveAt(i);
                i--;
            }
        }
    }

    public Container(Model storage = null, int maxCount = int.MaxValue, bool exit = false, int maxMass = int.MaxValue)
    {
        this.storage = storage;
        this.exit = exit;
        this.maxCount = maxCount;
        list = new List<Model>();
    }

    public T GetModel<T>(int index) where T : Model
    {
        return list[index] as T;
    }

    /// <summary>
    /// Returns the first entry of type T that the predicate accepts; a null predicate accepts any
    /// T, and no match gives null.
    /// </summary>
    public T Find<T>(System.Predicate<T> predicate = null) where T : Model
    {
        foreach (var thing in list)
        {
            if (thing is T)
            {
                bool match = true;
                if (predicate != null)
                {
                    match = predicate((thing as T));
                }

                if (match)
                {
                    return (thing as T);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Yields matches lazily, so the list is read only while the result is being enumerated.
    /// </summary>
    public System.Collections.Generic.IEnumerable<T> Finds<T>(System.Predicate<T> predicate = null) where T : Model
    {
        foreach (var thing in list)
        {
            if (thing is T)
            {
                bool match = true;
                if (predicate != null)
                {
                    match = predicate((thing as T));
                }

                if (match)
                {
                    yield return (thing as T);
                }
            }
        }
    }

    /// <summary>
    /// Appends without checking maxCount; add decides whether this container also becomes the
    /// model's beContainer.
    /// </summary>
    public virtual void AddModel(Model model, bool @add)
    {
        if (@add)
        {
            model.beContainer = this;
        }

        list.Add(model);
    }

    public List<Model> Slots => list;

    public virtual void Clear()
    {
        foreach (Model model in list.Where(x => x != null))
        {
            model.beContainer = null;
        }

        list.Clear();
    }

    /// <summary>
    /// Both Drop overloads only empty the list and leave each model's beContainer unchanged.
    /// </summary>
    public virtual void Drop(Vector3 pos)
    {
        list.Clear();
    }

    public virtual void Drop()
    {
        list.Clear();
    }

    public virtual void Serialize(XmlElement rootNode)
    {
        this.rootNode = rootNode;
        if (Scribe.mode == LoadSaveMode.Save)
        {
            Scribe.SerializeIdList(rootNode, "list", ref list);
            // belongsHere runs parallel to list, with false for null entries, so CrossReference
            // can tell owned entries from entries that are only listed.
            List<bool> belongsHere = new List<bool>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null)
                {
                    belongsHere.Add(false);
                }
                else
                {
                    belongsHere.Add(list[i].beContainer == this);
                }
            }

            Scribe.SerializeList(rootNode, "beContainer", ref belongsHere);
        }

        Scribe.SerializeBool(rootNode, "exit", ref exit);
        Scribe.SerializeInt(rootNode, "maxCount", ref maxCount);
    }

    XmlElement rootNode;

    public virtual void CrossReference()
    {
        // Reads from the rootNode that Serialize stored, so Serialize must run on this instance
        // first.
        Scribe.SerializeIdList(rootNode, "list", ref list);

        List<bool> belongsHere = new List<bool>();
        Scribe.SerializeList(rootNode, "beContainer", ref belongsHere);
        for (int i = 0; i < belongsHere.Count; i++)
        {
            if (belongsHere[i])
            {
                list[i].beContainer = this;
            }
        }
    }
}


}
