/*
 * An id, an integer range and a count, as String2IDRangeCount builds from text such as
 * id:min~max:count.
 */
using System;

namespace Valvara.Util
{
    public class IDRangeCount
    {
        public String id;
        public IntRange range;
        public int count;

        public IDRangeCount(String id, IntRange range, int count)
        {
            this.id = id;
            this.range = range;
            this.count = count;
        }
    }
}
