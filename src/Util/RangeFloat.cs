/*
 * Float range whose Value property draws a new random number on each read.
 */
using UnityEngine;

namespace Valvara.Util
{
    public class RangeFloat
    {
        public float min;
        public float max;

        public RangeFloat(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
        /// <summary>
        /// 获取随机值
        /// </summary>
        public float Value
        {
            get
            {
                // The float Random.Range includes both ends, so min and max themselves can be
                // returned.
                return Random.Range(min, max);
            }
        }
    }
}
