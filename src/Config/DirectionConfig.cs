using UnityEngine;
namespace Valvara
{
    /// <summary>
    /// 引导的配置
    /// </summary>
    public class DirectionConfig : Config
    {
        /// <summary>
        /// 引导的名字
        /// </summary>
        public string key;
        /// <summary>
        /// 引导的具体信息
        /// </summary>
        public string info;
        /// <summary>
        /// 引导框的位置
        /// </summary>
        public Vector2 pos;
        /// <summary>
        /// 引导需要打开的面板
        /// </summary>
        public string panel;
        /// <summary>
        /// 打开这个面板需要的按钮
        /// </summary>
        public bool showButton;
        /// <summary>
        /// 引导战术场景的模式
        /// </summary>
        public string model;
        /// <summary>
        /// 箭头的朝向
        /// </summary>
        public string style;
        /// <summary>
        /// 引导需要在哪个事件结束后才能引导
        /// </summary>
        public string incident;
        /// <summary>
        /// 引导需要等待的事件
        /// </summary>

        public string waitEvent;

        /// <summary>
        /// 引导会限制地块
        /// </summary>
        public bool limitTile;

        /// <summary>
        /// 引导限制地块解锁
        /// </summary>
        public bool limitUnlock;
        /// <summary>
        /// 引导在第一格
        /// </summary>
        public int index0 = -1;
        /// <summary>
        /// 引导在地二格
        /// </summary>
        public int index1 = -1;
        /// <summary>
        /// 引导使用的类型
        /// </summary>
        public string useType;
    }
}
