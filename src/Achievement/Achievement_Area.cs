using UnityEngine;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara
{
    public class Achievement_Area : Achievement_AddCount
    {
        public Achievement_Area()
        {
           
        }

        public Achievement_Area(AchievementConfig config) : base(config)
        {
            // Counts the area that is already open when it is built, so progress starts from the
            // current map.
            TestHistory();
        }

        protected override void TestHistory()
        {
            count = 0;
            var nodes = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.Nodes;
            var maxX = nodes.GetUpperBound(0);
            var maxY = nodes.GetUpperBound(1);
            for (int i = nodes.GetLowerBound(0); i <= maxX; i++)
            {
                for (int j = nodes.GetLowerBound(1); j <= maxY; j++)
                {
                    // Only Normal nodes count as open area; Lock, Mask and DirMask nodes are
                    // skipped.
                    if (nodes[i, j].nodeState == AstarClass.NodeState.Normal)
                    {
                        count++;
                    }
                }
            }
        }

        public override void TestAdd(params object[] values)
        {
            // values[0] must be a boxed Vector2Int footprint; a 2x3 actor adds 6.
            Vector2Int size = (Vector2Int)values[0];
            count += size.x * size.y;
        }

    }
}
