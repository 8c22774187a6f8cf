/*
 * Counts ticks toward a life and invokes a callback each time the count reaches it. A looping
 * event wraps its count and fires again every life ticks. A one-shot event fires once, then
 * ignores Tick until Reset re-arms it with a new life. Serialize records the counters but not the
 * callback, so SetCall has to supply it again.
 */
using System.Xml;
using System;
using Valvara.Manager;

namespace Valvara.Util
{
    /// <summary>
    /// 刻事件
    /// </summary>

    public class TickEvent
    {
        private int tick;//当前刻
        private int life;//最大刻
        private Action callBack;//回调函数
        private bool loop;//是否可以无限刻


        public TickEvent()
        {


        }

        public TickEvent(int life, Action callBack, bool loop = true)
        {
            this.tick = 0;
            this.life = life;
            this.callBack = callBack;
            this.loop = loop;
        }


        public void Reset(int life)
        {
            this.tick = 0;
            this.life = life;
        }

        public void SetCall(Action callBack)
        {
            this.callBack = callBack;
        }

        /// <summary>
        /// 刻
        /// </summary>
        public void Tick()
        {
            // A one-shot event that has already reached its life stops here: with life 3, the
            // third Tick fires and later calls leave tick at 3.
            if (!this.loop && this.tick >= this.life)
            {
                return;
            }

            this.tick++;

            if (this.tick >= this.life)
            {
                if (loop)
                {
                    // With loop and life 3, ticks 1, 2 and 3 fire on the third, and tick goes back
                    // to 0.
                    tick -= life;
                }
                this.callBack.Invoke();

            }
        }



        /// <summary>
        /// 进度
        /// </summary>
        public float Progress()
        {
            // For a looping event this drops back to 0 at each firing. A finished one-shot event
            // reports 1.
            return (float)this.tick / this.life;
        }

        public void Serialize(XmlElement rootData)
        {
            Scribe.SerializeInt(rootData, "tick", ref tick, 0);
            Scribe.SerializeInt(rootData, "life", ref life, 0);
            Scribe.SerializeBool(rootData, "loop", ref loop);


        }
    }
}
