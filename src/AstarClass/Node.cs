using UnityEngine;
using System.Xml;
using Valvara;
using System.Collections.Generic;
using Valvara.Manager;
namespace AstarClass
{

    public class Node
    {
        public int x;
        public int y;
        public Vector2 position;
        public bool canControl;
        public bool onlyMove;
        public NodeState nodeState;
        public int g;
        public int h;
        public int index;
        public int opened;
        public int closed;
        public Node parent;
        public Actor actor;
        public int nowkey;

        /// <summary>
        /// A* total cost: g (cost so far) plus h (heuristic), summed on every read.
        /// </summary>
        public int f
        {
            get
            {
                return g + h;
            }
        }
        /// <summary>
        /// Eight slots, one per surrounding cell; a slot stays null where there is no neighbour.
        /// </summary>
        public Node[] neighbors = new Node[8] { null, null, null, null, null, null, null, null };
        public List<int> keys = new List<int>();
        public bool canMove = true;
        /// <summary>
        /// 该格子上的气泡
        /// </summary>
        public List<Bubble> bubbles = new List<Bubble>();
        public Node(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public override string ToString()
        {
            return x.ToString() + "," + y.ToString();
        }

        /// <summary>
        /// Node does not override Equals, so this is a reference check against the eight neighbour
        /// slots. Returns false if either node is null.
        /// </summary>
        public static bool IsNeighbor(Node node, Node target)
        {
            if (node == null || target == null)
            {
                return false;
            }
            for (int i = 0; i < node.neighbors.Length; i++)
            {
                if (node.neighbors[i] != null && node.neighbors[i].Equals(target))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only x, y and nodeState are written, with 0 as the default for x and y.
        /// </summary>
        public void Serialize(System.Xml.XmlElement rootNode)
        {
            Scribe.SerializeInt(rootNode, "x", ref x, 0);
            Scribe.SerializeInt(rootNode, "y", ref y, 0);
          
            Scribe.SerializeEnum<NodeState>(rootNode, "NodeState", ref nodeState);

        }
    }
}
