using System.Linq;
using AstarClass;
using UnityEngine;
using Valvara.Manager;
using Xunit;

namespace Valvara.Tests
{
    /// <summary>The village's grid (AstarPath) as MapManager built it from the shipped Game scene.</summary>
    [Collection("in-process game")]
    public class GridTests
    {
        /// <summary>
        /// The game is started once in this process. The shared collection keeps these tests from
        /// running alongside other in-process tests that use the same managers.
        /// </summary>
        static GridTests() => Play.InProcess();
        static AstarPath Grid => TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath;
        /// <summary>
        /// A cell something can stand on: under control, with no actor on it, and Normal or DirMask
        /// in state.
        /// </summary>
        static bool Free(Node n) => n != null && n.canControl && n.actor == null && (n.nodeState == NodeState.Normal || n.nodeState == NodeState.DirMask);

        [Fact]
        public void NodesKnowTheirEightNeighboursAndTheirPlace()
        {
            Node node = Grid.GetNode(8, 6);
            (int, int)[] around = { (8, 7), (9, 7), (9, 6), (9, 5), (8, 5), (7, 5), (7, 6), (7, 7) };
            // Neighbours come in a fixed order: north first, then clockwise through NE, E, SE, S,
            // SW, W and NW.
            Assert.Equal(around.Select(c => Grid.GetNode(c.Item1, c.Item2)), node.neighbors);
            // World point (8.5, 6.5) is the centre of cell (8, 6).
            Assert.Same(node, Grid.GetNode(new Vector2(8.5f, 6.5f)));
            // Index 4 is south, and cell (0, 0) has no cell below it.
            Assert.Null(Grid.GetNode(0, 0).neighbors[4]);
        }

        [Fact]
        public void TheNearestFreeAreaIsFreeAndNoneIsNearer()
        {
            var size = new Vector2Int(2, 2);
            Vector2 from = new Vector2(9.5f, 6.5f);
            Node found = Grid.FindNearNodeArea(from, size);
            // n is the lower-left corner of the 2x2 block. i = 0..3 gives offsets (0,0), (1,0),
            // (0,1) and (1,1).
            bool AreaFree(Node n) => Enumerable.Range(0, 4).All(i => Free(Grid.GetNode(n.x + i % 2, n.y + i / 2)));
            Assert.True(AreaFree(found));
            float best = Grid.AllNode.Where(AreaFree).Min(n => Vector2.Distance(n.position, from));
            // Only the distance is compared, to 3 decimals, so a tie with another free block still
            // passes.
            Assert.Equal(best, Vector2.Distance(found.position, from), 3);
        }

        [Fact]
        public void PathsCrossOpenLandButNotLockedLand()
        {
            var path = Grid.GetPath(new Vector3(7.5f, 4.5f), new Vector3(16.5f, 8.5f));
            Assert.Equal(new Vector3(16.5f, 8.5f), path.Last());
            // The path counts 9 points, ending exactly on the target's centre.
            Assert.Equal(9, path.Count);
            Assert.All(path, p => Assert.NotEqual(NodeState.Lock, Grid.GetNode((Vector2)p).nodeState));
            // The target lies past land still locked, so no path is found and the list is empty.
            Assert.Empty(Grid.GetPath(new Vector3(12.5f, 5.5f), new Vector3(21.5f, 5.5f)));
        }
    }
}
