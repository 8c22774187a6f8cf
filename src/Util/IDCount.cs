/*
 * An id with a count. ToString writes it as id:count, the same layout String2IDCount parses.
 */
using System;

namespace Valvara.Util
{
    public class IDCount
    {
        public String id;
        public int count;
        public IDCount() { }
        public IDCount(String id, int count)
        {
            this.id = id;
            this.count = count;
        }
        public override string ToString()
        {
            return this.id + ":" + this.count;
        }
    }
}
