/*
 * Describes where an actor should go and which way it should face. The base form holds a fixed
 * position and rotation or a model, and returns them unchanged. Subclasses override GetPos and
 * GetRot to compute these values, and can use the refresh flags to compute them once and keep the
 * result.
 */
using System.Xml;
using UnityEngine;
using Valvara.Manager;

namespace Valvara
{
    public class Target
    {
        protected Vector3 pos;
        protected Vector3 rot;
        public Model model;
        protected XmlElement rootNode;

        protected bool needRefreshPos=true;
        protected bool needRefreshRot=true;
        public Target()
        {
            
        }

        public Target(Vector3 pos)
        {
            this.pos = pos;
        }

        public Target(Model model)
        {
            this.model = model;
        }
        public virtual Vector3 GetPos(Vector3 startPos)
        {
            return pos;
        }

        public virtual Vector3 GetRot(Vector3 startPos, Vector3 startRot)
        {
            return rot;
        }

        public virtual bool NeedRefresh()
        {
            return false;
        }

        /// <summary>
        /// Gives the model's config name, or an empty string when there is no model.
        /// </summary>
        public override string ToString()
        {
            string name = "";
            if (model != null)
            {
                name = model.GetConfig<ModelConfig>().Name;
            }

            return name;
        }
        public virtual void Serialize(XmlElement rootNode)
        {
            // rootNode is kept so that CrossReference can resolve modelId again once all things
            // are loaded.
            this.rootNode = rootNode;
            Scribe.SerializeVector3(rootNode, "pos", ref pos);
            Scribe.SerializeVector3(rootNode, "rot", ref rot);
            Scribe.SerializeThing<Model>(rootNode, "modelId", ref model);
            Scribe.SerializeBool(rootNode, "needRefreshPos", ref needRefreshPos);
            Scribe.SerializeBool(rootNode, "needRefreshRot", ref needRefreshRot);
        }

        public virtual void CrossReference()
        {
            Scribe.SerializeThing<Model>(rootNode, "modelId", ref model);
        }
    }
}
