/*
 * An id with an integer range, as String2IDRange builds from text such as id:min~max.
 */
using System;

namespace Valvara.Util
{
    public class IDRange
    {
        public String id;
        public IntRange range;

        public IDRange(String id, IntRange range)
        {
            this.id = id;
            this.range = range;
        }
    }
}
