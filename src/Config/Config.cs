using System.Collections.Generic;
using UnityEngine;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 所有配置的基类
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 唯一id
        /// </summary>
        public string id;
        /// <summary>
        /// 名字
        /// </summary>
        public string name;
        /// <summary>
        /// 描述
        /// </summary>
        public string des;
        public string Name
        {
            get
            {
                // The stored key is looked up through StringList on every read.
                return StringList.Get(name);
            }
        }
        
        public string Des
        {
            get
            {
                return StringList.Get(des);
            }
        }
        public string workClass;

        /// <summary>
        /// 对应图标的路径
        /// </summary>
        public string iconPath;

        private Sprite icon;

        public Sprite Icon
        {
            get
            {
                // A loaded sprite is cached. An empty iconPath returns null without caching, and a
                // failed load is retried on the next access.
                if (icon == null)
                {
                    if (string.IsNullOrEmpty(iconPath))
                    {
                        return null;
                    }
                    icon = ResourceUtil.TryLoad<Sprite>(iconPath);
                }
                return icon;
            }
        }

        /// <summary>
        /// Takes the dictionary but stores nothing.
        /// </summary>
        public void SetDic(Dictionary<string, string> dic)
        {
            
        }

        /// <summary>
        /// 读取这个配置中字符串id指向的配置
        /// </summary>
        public virtual void LoadReferenceConfig()
        {
            
        }

        public virtual void LoadComplete()
        {
            
        }
    }
}
