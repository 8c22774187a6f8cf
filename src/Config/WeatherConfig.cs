using UnityEngine;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// Settings for one weather drop: a countdown, a count range, the dropped item, a trail effect
    /// and a spawn centre.
    /// </summary>
    public class WeatherConfig : Config
    {
        /// <summary>
        /// 倒计时
        /// </summary>
        public int time;
        /// <summary>
        /// 数量范围
        /// </summary>
        public IntRange num;
        /// <summary>
        /// 掉落物
        /// </summary>
        public string drop;

        /// <summary>
        /// 随机值
        /// </summary>
        public int random;

        /// <summary>
        /// 尾迹
        /// </summary>
        public string effect;

        /// <summary>
        /// 随机生成的中心
        /// </summary>
        public Vector3 pos;

    }
}
