/*
 * A Thing with a GameObject in the scene and an AcceptJobManager. It is built in one of two ways.
 * The config constructor creates the object and runs Post at once. The empty constructor is filled
 * in by Serialize in Load mode, which does the same from the saved position.
 */
using UnityEngine;
using Valvara.Manager;
using System.Xml;

namespace Valvara
{
public class Model : Thing
{
    public GameObject model;
    public Container beContainer;

    public AcceptJobManager acceptJobManager;
    public bool destory;

    public bool bag = false;

    public Model()
    {
    }

    public Model(Config config, Vector2 pos) : base(config)
    {
        CreatModel(pos);
        // Post must follow CreatModel; Update relies on the acceptJobManager that Post creates.
        Post();
    }

    public virtual void Click()
    {
    }

    protected virtual void CreatModel(Vector2 pos)
    {
        model = Object.Instantiate(GetConfig<ModelConfig>().Model, IdManager.CurrentInstance.ModelRoot);
        model.transform.position = pos;
    }

    public void RemoveModel(Model resource)
    {
        // Destroyed resources are skipped, since Destory has already destroyed their model object.
        if (!resource.destory)
        {
            resource.model.transform.SetParent(null);
        }
    }

    protected virtual void Post()
    {
        acceptJobManager = new AcceptJobManager(this);
    }


    public virtual void Destory()
    {
        // Container.Update reads this flag to prune the model from containers.
        destory = true;
        IdManager.CurrentInstance.RemoveThing(this);
        Object.Destroy(model);
    }

    public virtual void Update(float deltaTime)
    {
        acceptJobManager.Update();
    }

    public Vector3 GetPos => model.transform.position;


    public override void Serialize(XmlElement rootNode)
    {
        base.Serialize(rootNode);

        Scribe.SerializeBool(rootNode, "bag", ref bag);
        if (Scribe.mode == LoadSaveMode.Load)
        {
            Vector2 pos = new Vector2();
            Scribe.SerializeVector2(rootNode, "pos", ref pos);
            CreatModel(pos);
            Post();
        }
        else
        {
            // Only x and y are saved, so z is lost on save and is 0 after loading.
            Vector2 pos = model.transform.position;
            Scribe.SerializeVector2(rootNode, "pos", ref pos);
        }

        Scribe.SerializeBool(rootNode, "destory", ref destory);
    }
}

}
