using UnityEngine;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 拥有模型的实物的配置的基类
    /// </summary>
    public class ModelConfig : Config
    {
        /// <summary>
        /// 模型对应的路径
        /// </summary>
        public string modelPath;

        protected GameObject model;

        public GameObject Model
        {
            get
            {
                // A loaded prefab is cached. A failed load logs modelPath and is retried on every
                // access.
                if (model == null)
                {
                    model = ResourceUtil.TryLoad<GameObject>(modelPath);
                }
                if (model == null)
                {
                    Debug.Log(modelPath);
                }
                return model;
            }
        }
    }
}
