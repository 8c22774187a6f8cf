/*
 * Integer range whose Value property draws a new random number on each read.
 */
using UnityEngine;

namespace Valvara.Util
{
    public class IntRange
    {
        public int min;
        public int max;

        public IntRange(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
        /// <summary>
        /// 获取随机值
        /// </summary>
        public int Value
        {
            get
            {
                // Unity's integer Random.Range excludes its upper bound, so the +1 makes max
                // reachable: 2 to 4 yields 2, 3 or 4.
                return Random.Range(min, max + 1);
            }
        }
    }
}
