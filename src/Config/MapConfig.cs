using UnityEngine;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// Map settings held as plain public fields; level, point, number and time get no range check
    /// here.
    /// </summary>
    public class MapConfig : Config
    {
        /// <summary>
        /// 等级
        /// </summary>
        public int level;
        /// <summary>
        /// 产地
        /// </summary>
        public string[] produce;
        /// <summary>
        /// 特殊产地
        /// </summary>
        public IDRange special;
        /// <summary>
        /// 积分
        /// </summary>
        public int point;
        /// <summary>
        /// 层数
        /// </summary>
        public int number;
        /// <summary>
        /// 通关时间
        /// </summary>
        public int time;
    }
}
