/*
 * A clickable map bubble holding an actor config that hatches into an actor. Click looks near the
 * bubble's node for a free area sized for that actor. If there is none, it shows the NoArea
 * message and the bubble stays. Otherwise it creates the actor, removes itself from BubbleManager,
 * plays burst and light effects and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Valvara.Manager;
using Valvara.UI;
using System.Xml;
using Valvara.Util;

namespace Valvara
{
public class Bubble : Model
{
    public bool localPos;

    public Bubble()
    {
    }

    public Bubble(Config config, Vector2 pos) : base(config, pos)
    {
    }

    public override void Click()
    {
        AudioManager.Instance.Play(MusicManager.Instance.GetSound("paopao"), null);
        var node = GlobalMapManager.CurrentInstance.MainMap.astarPath.GetNode(GetPos);
        var target = GlobalMapManager.CurrentInstance.MainMap.astarPath.FindNearNodeArea(node,
            GetConfig<ActorConfig>().size);
        if (target == null)
        {
            UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoArea"), null);
            return;
        }

        var thing = ActorManager.CurrentInstance.CreatActor(GetConfig<ActorConfig>(), target,
            GlobalMapManager.CurrentInstance.MainMap);

        BubbleManager.CurrentInstance.Remove(this);
        GameObject ga = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/bubble_1");
        ga.transform.position = model.transform.position;
        GameObject.Destroy(ga, 1f);
        GameObject lightGa = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/light");
        // The light effect is parented to the new actor's model so it follows that actor.
        lightGa.transform.SetParent(thing.model.transform);
        lightGa.transform.localPosition = Vector3.zero;
        Destory();
    }

    protected override void CreatModel(Vector2 pos)
    {
        model = Object.Instantiate(ResourceUtil.Load<GameObject>("Prefab/Model/Bubble"),
            IdManager.CurrentInstance.ModelRoot);
        model.transform.position = pos;
        // The prefab's ThingCom_Bubble component gets a back-reference to this bubble and shows
        // the config icon.
        model.GetComponent<ThingCom_Bubble>().bubble = this;
        model.GetComponent<ThingCom_Bubble>().icon.sprite = GetConfig<ModelConfig>().Icon;
    }

    public override void Serialize(XmlElement rootNode)
    {
        // In Load mode the base call rebuilds the model through CreatModel, so GetPos is valid for
        // the node lookup below.
        base.Serialize(rootNode);
        Scribe.SerializeBool(rootNode, "localPos", ref localPos);
        if (Scribe.mode == LoadSaveMode.Load)
        {
            var node = GlobalMapManager.CurrentInstance.MainMap.astarPath.GetNode(GetPos);
            // Re-registers the loaded bubble in its map node's bubbles list.
            node.bubbles.Add(this);
        }
    }
}

}
