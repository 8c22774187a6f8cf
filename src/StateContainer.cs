/*
 * Keeps a fixed set of slots, each with a SlotState. A slot is Wait while empty, Assign once a
 * model has reserved it, and Deliver once the model has arrived. The slot list and the states list
 * grow together through AddSlot, so index i names the same slot in both. Reserving a slot leaves
 * the model's beContainer alone, while delivering sets it to this container. RemoveModel, Clear
 * and Update undo this by putting slots back to Wait. AddModel is refused, so callers go through
 * the assign and deliver methods.
 */
using System.Collections.Generic;
using System.Xml;
using TMPro;
using UnityEngine;
using Valvara.Manager;

namespace Valvara
{
    /// <summary>
    /// 指定onLoadList中容器状态
    /// </summary>
    public class StateContainer : Container
    {
        /// <summary>
        /// 槽位状态
        /// </summary>
        public List<SlotState> states;

        /// <summary>
        /// Creates maxCount slots, each starting as a null entry in Wait.
        /// </summary>
        public StateContainer(Model storage = null, int maxCount = 0, int maxMass = int.MaxValue) : base(
            storage, maxCount, false, maxMass)
        {
            states = new List<SlotState>();
            for (int i = 0; i < maxCount; i++)
            {
                AddSlot();
            }
        }

        /// <summary>
        /// Every slot is added here so that states and list keep the same length and their indexes
        /// stay paired.
        /// </summary>
        public void AddSlot()
        {
            states.Add(SlotState.Wait);
            list.Add(default);
        }

        /// <summary>
        /// Full means no null entry is left, whether the slot is only reserved or already
        /// delivered.
        /// </summary>
        public override bool IsFull
        {
            get
            {
                foreach (var e in list)
                {
                    if (e == null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// 接受
        /// </summary>
        public void AddAssignModel(Model thing)
        {
            // Takes the first null slot and marks it reserved; if none is free, nothing is
            // reserved. Unlike AddDeliverModel, beContainer is not set.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null)
                {
                    list[i] = thing;
                    states[i] = SlotState.Assign;
                    return;
                }
            }
        }

        /// <summary>
        /// 空的
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                foreach (var e in list)
                {
                    if (e != null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        /// <summary>
        /// Compares by reference and returns 0 when no slot holds the actor.
        /// </summary>
        public int GetIndex(Model actor)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i]!=null && list[i]==actor)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// 交付多余槽位数量
        /// </summary>
        public override int FreeSlot
        {
            // Counts the null entries, whatever their state; for example, slots [A, null, null]
            // give 2.
            get
            {
                int freeCount = 0;
                foreach (var e in list)
                {
                    if (e == null)
                    {
                        freeCount++;
                    }
                }

                return freeCount;
            }
        }

        /// <summary>
        /// Only the first matching slot is cleared. beContainer is reset only for a delivered
        /// model, because a reservation never set it. The catch logs and swallows any exception
        /// thrown inside the loop.
        /// </summary>
        public override void RemoveModel(Model thing)
        {
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == thing)
                    {
                        if (states[i] == SlotState.Deliver)
                        {
                            thing.beContainer = null;
                        }

                        states[i] = SlotState.Wait;
                        list[i] = null;
                        break;
                    }
                }
            }
            catch
            {
                Debug.Log("未找到要移除的资源");
            }

        }

        /// <summary>
        /// Frees every occupied slot the way RemoveModel frees one, so every slot ends in Wait.
        /// </summary>
        public override void Clear()
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    if (states[i] == SlotState.Deliver)
                    {
                        list[i].beContainer = null;
                    }

                    states[i] = SlotState.Wait;
                    list[i] = null;
                }
            }
        }

        /// <summary>
        /// 开放/未预定
        /// </summary>
        public bool Unassigned
        {
            // True as soon as any slot is still in Wait, whether or not it holds a model.
            get
            {
                foreach (var e in states)
                {
                    if (e == SlotState.Wait)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Deliver
        /// </summary>
        public bool IsDeliver
        {
            // True only when every slot is delivered; a container with no slots also counts as
            // delivered.
            get
            {
                foreach (var e in states)
                {
                    if (e != SlotState.Deliver)
                    {
                        return false;
                    }
                }

                return true;
            }
        }


        /// <summary>
        /// 将预定资源进行交付
        /// </summary>
        public void DeliverResource(Model resource)
        {
            // Turns slots that already hold this resource into Deliver. Every matching slot is
            // changed, and a resource not found in the list is ignored.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == resource)
                {
                    resource.beContainer = this;
                    states[i] = SlotState.Deliver;
                }
            }
        }

        public override void AddModel(Model model, bool add)
        {
            Debug.Log("不能直接添加，使用交付方法");
        }

        /// <summary>
        /// Reserves and delivers in one step into the first null slot; does nothing when no slot is
        /// free.
        /// </summary>
        public void AddDeliverModel(Model model)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null)
                {
                    list[i] = model;
                    model.beContainer = this;
                    states[i] = SlotState.Deliver;
                    return;
                }
            }
        }
        public override void Drop(Vector3 pos)
        {
            list.Clear();
        }

        /// <summary>
        /// A model that is reserved but not yet delivered does not count.
        /// </summary>
        public override bool Have(Model thing)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == thing && states[i] == SlotState.Deliver)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Frees slots whose model is flagged destory, without resetting that model's beContainer.
        /// </summary>
        public override void Update()
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].destory)
                {
                    list[i] = null;
                    states[i] = SlotState.Wait;
                }
            }
        }

        /// <summary>
        /// The slot states are written after the base data, under the key states.
        /// </summary>
        public override void Serialize(XmlElement rootNode)
        {
            base.Serialize(rootNode);
            Scribe.SerializeEnumList<SlotState>(rootNode, "states", ref states);
        }

        public override void CrossReference()
        {
            base.CrossReference();
        }
    }
}
