/*
 * Base for game objects that carry a config and a unique id. The config constructor takes a fresh
 * id from IdManager. Loading uses the empty constructor, after which Serialize reads the id and
 * registers the thing. Init, InitLater and CrossReference are hooks for subclasses.
 */
using System.Xml;
using Valvara.Manager;

namespace Valvara
{
    public enum ThingTag
    {
        None,
        Factory
    }
    public class Thing
    {
        private int id;
        public Config config;
        //存取
        protected XmlElement rootNode;

        public Thing()
        {
        }
        public Thing(Config config)
        {
            this.config = config;
            TransientSingleton<IdManager>.CurrentInstance.NextId(this);
        }

        /// <summary>
        /// 需序列化先序列化
        /// </summary>
        public virtual void Init()
        {
        }
        public virtual void InitLater()
        {
        }

        public T GetConfig<T>() where T : Config
        {
            // Returns null when config is not of type T.
            return config as T;
        }

        /// <summary>
        /// 只序列化直接信息，如直接引用的物体不会序列化，而是交由交叉索引自行对应
        /// </summary>
        public virtual void Serialize(XmlElement rootNode)
        {
            this.rootNode = rootNode;
            Scribe.SerializeConfig(rootNode, ref config);
            Scribe.SerializeInt(rootNode, "id", ref id, 0);
            // Registering on load lets CrossReference lookups find this thing by its saved id.
            if (Scribe.mode == LoadSaveMode.Load)
            {
                TransientSingleton<IdManager>.CurrentInstance.AddThing(this);
            }
        }

        public void SetId(int id)
        {
            this.id = id;
        }

        public int GetId()
        {
            return id;
        }

        /// <summary>
        /// 需序列化后加载
        /// </summary>
        public virtual void CrossReference()
        {
        }
    }
}
