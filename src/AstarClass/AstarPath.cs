using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.Tilemaps;
using Valvara;
using Valvara.Manager;

namespace AstarClass
{
    /// <summary>
    /// 地图网格：格子状态、邻居、寻找空位、A*寻路
    /// </summary>
    public class AstarPath
    {
        /// <summary>
        /// The grid is size × size and indexed [x, y].
        /// </summary>
        public Node[,] Nodes;
        /// <summary>
        /// 初始已开放的格子（新手引导时变暗）
        /// </summary>
        public List<Node> defNodes = new List<Node>();
        private List<Node> allNode = new List<Node>();
        //地块本身的状态（不计解锁区域）
        private NodeState[,] tileStates;
        private MapManager mapManager;
        private int size;
        /// <summary>
        /// Each GetPath call uses a new stamp on the nodes' opened and closed fields, so nodes
        /// never need resetting between searches.
        /// </summary>
        private int searchIndex;
        //邻居顺序：上、右上、右、右下、下、左下、左、左上（偶数为正方向）
        private static readonly int[] dx = { 0, 1, 1, 1, 0, -1, -1, -1 };
        private static readonly int[] dy = { 1, 1, 0, -1, -1, -1, 0, 1 };

        public AstarPath(int size, MapManager mapManager)
        {
            this.size = size;
            this.mapManager = mapManager;
            GridTerrain terrain = mapManager.terrain;
            Nodes = new Node[size, size];
            tileStates = new NodeState[size, size];
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    Vector3Int cell = new Vector3Int(x, y, 0);
                    Node node = new Node(x, y);
                    // -1 means the cell lies in no unlock area.
                    node.index = -1;
                    node.position = terrain.grid.GetCellCenterWorld(cell);
                    TileBase ground = terrain.backGroud != null ? terrain.backGroud.GetTile(cell) : null;
                    node.onlyMove = terrain.onlyWalk != null && terrain.onlyWalk.GetTile(cell) != null;
                    // A cell is walkable only with a background tile and no block tile. onlyWalk
                    // cells can be walked on but not built on.
                    node.canMove = ground != null && (terrain.block == null || terrain.block.GetTile(cell) == null);
                    node.canControl = node.canMove && !node.onlyMove;
                    // A tile name ending in "dir" starts as DirMask, and one ending in "unlock"
                    // starts as Mask.
                    if (!node.canControl)
                        tileStates[x, y] = NodeState.Occupied;
                    else if (ground.name.EndsWith("dir"))
                        tileStates[x, y] = NodeState.DirMask;
                    else if (ground.name.EndsWith("unlock"))
                        tileStates[x, y] = NodeState.Mask;
                    else
                        tileStates[x, y] = NodeState.Normal;
                    Nodes[x, y] = node;
                    allNode.Add(node);
                }
            }
            //解锁区域：unlockGrid 第 i 个子物体的 Tilemap 上有图块的格子
            if (terrain.unlockGrid != null)
            {
                // Child i of unlockGrid is area i, which Unlock(i) opens. Because of the index < 0
                // check, the first area covering a cell claims it.
                for (int i = 0; i < terrain.unlockGrid.childCount; i++)
                {
                    Tilemap area = terrain.unlockGrid.GetChild(i).GetComponent<Tilemap>();
                    if (area == null)
                        continue;
                    foreach (Node node in allNode)
                    {
                        if (node.index < 0 && node.canControl && area.GetTile(new Vector3Int(node.x, node.y, 0)) != null)
                            node.index = i;
                    }
                }
            }
            foreach (Node node in allNode)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Off-grid neighbors are null.
                    node.neighbors[i] = GetNode(node.x + dx[i], node.y + dy[i]);
                }
                node.nodeState = InitState(node);
                if (node.nodeState == NodeState.Normal || node.nodeState == NodeState.DirMask)
                    defNodes.Add(node);
            }
        }

        public List<Node> AllNode
        {
            get { return allNode; }
        }

        private NodeState InitState(Node node)
        {
            // Cells in an unlock area start Locked, whatever their tile.
            return node.index >= 0 ? NodeState.Lock : tileStates[node.x, node.y];
        }

        public void NewGame()
        {
            foreach (Node node in allNode)
            {
                node.nodeState = InitState(node);
                if (node.canControl)
                    mapManager.terrain.SetNodeTile(node, node.nodeState);
            }
        }

        /// <summary>
        /// 解锁第 index 个区域
        /// </summary>
        public void Unlock(int index, UnlockType unlockType)
        {
            bool canWeather = TransientSingleton<DirectionManager>.CurrentInstance.CanWeather;
            List<Actor> actors = new List<Actor>();
            foreach (Node node in allNode)
            {
                // Only Locked cells of this area change, so calling it again is a no-op.
                if (node.index != index || node.nodeState != NodeState.Lock)
                    continue;
                // Mask tiles stay Mask. Other cells become Normal, or DirMask while weather is
                // unavailable.
                if (tileStates[node.x, node.y] == NodeState.Mask)
                    node.nodeState = NodeState.Mask;
                else
                    node.nodeState = canWeather ? NodeState.Normal : NodeState.DirMask;
                mapManager.terrain.SetNodeTile(node, node.nodeState);
                // An actor covering several cells is refreshed once.
                if (node.actor != null && !actors.Contains(node.actor))
                    actors.Add(node.actor);
            }
            foreach (Actor actor in actors)
            {
                actor.SetRenderer();
            }
        }

        #region 获取格子
        public Node GetNode(int x, int y)
        {
            // Off-map coordinates return null, which every caller treats as no cell.
            if (x < 0 || y < 0 || x >= size || y >= size)
                return null;
            return Nodes[x, y];
        }

        public Node GetNode(Vector2Int pos)
        {
            return GetNode(pos.x, pos.y);
        }

        public Node GetNode(Vector2 pos)
        {
            Vector3Int cell = mapManager.terrain.grid.WorldToCell(pos);
            return GetNode(cell.x, cell.y);
        }
        #endregion

        #region 查找
        //可放置物品的空格子
        private bool IsFree(Node node)
        {
            // Mask and Lock cells never count as free.
            return node != null && node.canControl && node.actor == null &&
                (node.nodeState == NodeState.Normal || node.nodeState == NodeState.DirMask);
        }

        private bool IsFreeArea(Node node, Vector2Int area)
        {
            // Sizes below 1 count as 1. node is the bottom-left corner and the area extends toward
            // +x and +y, so (2,3) checks 6 cells.
            for (int i = 0; i < Mathf.Max(1, area.x); i++)
            {
                for (int j = 0; j < Mathf.Max(1, area.y); j++)
                {
                    if (!IsFree(GetNode(node.x + i, node.y + j)))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 距离 pos 最近的满足条件的格子
        /// </summary>
        public Node FindNearNode(Vector2 pos, Func<Node, bool> match)
        {
            Node result = null;
            float min = float.MaxValue;
            foreach (Node node in allNode)
            {
                // Squared distance keeps the same order without sqrt. Because the comparison is
                // strict, ties go to the earlier node in x-major order.
                float dis = (node.position - pos).sqrMagnitude;
                if (dis < min && match(node))
                {
                    min = dis;
                    result = node;
                }
            }
            // This is null when nothing matches.
            return result;
        }

        /// <summary>
        /// 最近的能放下 area 大小物品的空位（返回左下角格子）
        /// </summary>
        public Node FindNearNodeArea(Vector2 pos, Vector2Int area)
        {
            return FindNearNode(pos, x => IsFreeArea(x, area));
        }

        public Node FindNearNodeArea(Node node, Vector2Int area)
        {
            return FindNearNodeArea(node.position, area);
        }

        /// <summary>
        /// 离地图中心最近的 count 个空格子
        /// </summary>
        public List<Node> FindNearNodes(int count)
        {
            Vector2 center = mapManager.terrain.transform.position;
            // Distance is measured from the terrain's transform. The result can be shorter than
            // count.
            return allNode.Where(IsFree).OrderBy(x => (x.position - center).sqrMagnitude).Take(count).ToList();
        }

        /// <summary>
        /// node 周围 range 格内的空格子，由近到远
        /// </summary>
        public List<Node> FindNearNodes(Node node, int range)
        {
            List<Node> result = new List<Node>();
            if (node == null)
                return result;
            // This searches a square of side 2·range+1. A range of 0 checks only node, and a
            // negative range returns nothing.
            for (int i = -range; i <= range; i++)
            {
                for (int j = -range; j <= range; j++)
                {
                    Node near = GetNode(node.x + i, node.y + j);
                    if (IsFree(near))
                        result.Add(near);
                }
            }
            return result.OrderBy(x => (x.position - node.position).sqrMagnitude).ToList();
        }

        private static bool IsSame(Node node, Actor actor)
        {
            // The config must be the same reference. The actor itself and any destroyed, locked or
            // carried actor are skipped, as are cells that are not Normal or DirMask.
            return node.actor != null && node.actor != actor && (node.nodeState == NodeState.Normal || node.nodeState == NodeState.DirMask) && !node.actor.destory &&
                !node.actor.isLock && !node.actor.beCarry && node.actor.config == actor.config;
        }

        /// <summary>
        /// 与 actor 同类且相连（上下左右）的物品，用于合成
        /// place：actor 将放在 node 上，从 node 向外找；否则 node 上须有同类物品
        /// </summary>
        public List<Actor> FindActorList(Node node, Actor actor, bool place)
        {
            List<Actor> result = new List<Actor>();
            if (node == null)
                return result;
            HashSet<Node> visited = new HashSet<Node> { node };
            Queue<Node> open = new Queue<Node>();
            open.Enqueue(node);
            while (open.Count > 0)
            {
                Node cur = open.Dequeue();
                bool same = IsSame(cur, actor);
                if (same && !result.Contains(cur.actor))
                    result.Add(cur.actor);
                // The search spreads only through matching cells. With place, the start cell
                // spreads even if it is empty. Without it, a non-matching start gives an empty
                // list.
                if (!same && !(place && cur == node))
                    continue;
                for (int i = 0; i < 8; i += 2)
                {
                    Node next = cur.neighbors[i];
                    if (next != null && visited.Add(next))
                        open.Enqueue(next);
                }
            }
            return result;
        }

        /// <summary>
        /// 离 pos 最近的 count 个需要阳光的物品（不含未解锁区域内的）
        /// </summary>
        public List<Actor> FindLockActorList(Vector3 pos, int count)
        {
            return allNode.Where(x => x.actor != null && x.nodeState != NodeState.Lock && !x.actor.destory && x.actor.NeedSun)
                .Select(x => x.actor).Distinct()
                .OrderBy(x => ((Vector2)x.GetPos - (Vector2)pos).sqrMagnitude).Take(count).ToList();
        }
        #endregion

        #region 寻路
        private static bool CanWalk(Node node)
        {
            // onlyMove cells are walkable even inside a locked area.
            return node != null && (node.onlyMove || node.canMove && node.nodeState != NodeState.Lock);
        }

        private static int Heuristic(Node a, Node b)
        {
            int x = Mathf.Abs(a.x - b.x);
            int y = Mathf.Abs(a.y - b.y);
            // Octile distance scaled to straight 10 and diagonal 14. For example, dx 3 and dy 1
            // give 40 - 6 = 34, which is 2·10 + 14.
            return 10 * (x + y) - 6 * Mathf.Min(x, y);
        }

        /// <summary>
        /// A*寻路，返回途经点（最后一点为 to）；无路可走返回空表
        /// </summary>
        public List<Vector3> GetPath(Vector3 from, Vector3 to)
        {
            List<Vector3> path = new List<Vector3>();
            Node start = GetNode(from);
            Node goal = GetNode(to);
            if (start == null || goal == null)
                return path;
            searchIndex++;
            start.g = 0;
            start.h = Heuristic(start, goal);
            start.parent = null;
            start.opened = searchIndex;
            List<Node> open = new List<Node> { start };
            while (open.Count > 0)
            {
                // A linear scan picks the lowest f, with ties going to the lower h.
                Node cur = open[0];
                foreach (Node node in open)
                {
                    if (node.f < cur.f || node.f == cur.f && node.h < cur.h)
                        cur = node;
                }
                // The search stops when the goal is selected, not when it is first reached.
                if (cur == goal)
                    break;
                open.Remove(cur);
                cur.closed = searchIndex;
                for (int i = 0; i < 8; i++)
                {
                    Node next = cur.neighbors[i];
                    // The goal itself is entered even if it is not walkable.
                    if (next == null || next.closed == searchIndex || next != goal && !CanWalk(next))
                        continue;
                    //斜走不能穿过墙角
                    if (i % 2 == 1 && (!CanWalk(cur.neighbors[i - 1]) || !CanWalk(cur.neighbors[(i + 1) % 8])))
                        continue;
                    int g = cur.g + (i % 2 == 0 ? 10 : 14);
                    if (next.opened != searchIndex)
                    {
                        next.opened = searchIndex;
                        next.g = g;
                        next.h = Heuristic(next, goal);
                        next.parent = cur;
                        open.Add(next);
                    }
                    else if (g < next.g)
                    {
                        next.g = g;
                        next.parent = cur;
                    }
                }
            }
            // An unreachable goal was never stamped, so the result is an empty list.
            if (goal.opened != searchIndex)
                return path;
            for (Node node = goal; node != start; node = node.parent)
            {
                path.Insert(0, node.position);
            }
            // The last point is the exact `to`, not the cell center. When start equals goal, the
            // path is just [to].
            if (path.Count > 0)
                path[path.Count - 1] = to;
            else
                path.Add(to);
            return path;
        }
        #endregion

        public void Serialize(XmlElement rootNode)
        {
            if (Scribe.mode == LoadSaveMode.Save)
            {
                foreach (Node node in allNode)
                {
                    // Only nodes that differ from their initial state are written.
                    if (node.nodeState != InitState(node))
                        node.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, "Node"));
                }
            }
            else
            {
                // Nodes missing from the save keep their current state. That state matches the
                // initial one on a freshly built grid or after NewGame.
                foreach (XmlNode element in rootNode.ChildNodes)
                {
                    Node saved = new Node(0, 0);
                    saved.Serialize(element as XmlElement);
                    Node node = GetNode(saved.x, saved.y);
                    // Saved coordinates outside the grid are ignored.
                    if (node != null)
                        node.nodeState = saved.nodeState;
                }
                // Every controllable tile is redrawn after loading.
                foreach (Node node in allNode)
                {
                    if (node.canControl)
                        mapManager.terrain.SetNodeTile(node, node.nodeState);
                }
            }
        }
    }
}
