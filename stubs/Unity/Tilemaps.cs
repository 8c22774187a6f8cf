// Stand-in for UnityEngine.Grid/GridLayout and the Tilemap package (UnityEngine.Tilemaps: Tilemap, TileBase, Tile).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class GridLayout : Behaviour
    {
        public Vector3 cellSize = Vector3.one;

        /// <summary>Lower-left corner of the cell, in world space.</summary>
        public Vector3 CellToWorld(Vector3Int cell) => transform.TransformPoint(new Vector3(cell.x * cellSize.x, cell.y * cellSize.y, cell.z * cellSize.z));
        public Vector3Int WorldToCell(Vector3 world)
        {
            Vector3 l = transform.InverseTransformPoint(world);
            return new Vector3Int(Mathf.FloorToInt(l.x / cellSize.x), Mathf.FloorToInt(l.y / cellSize.y), 0);
        }
        public Vector3 GetCellCenterWorld(Vector3Int cell) => CellToWorld(cell) + transform.rotation * Vector3.Scale(transform.lossyScale, new Vector3(cellSize.x / 2, cellSize.y / 2, 0));
    }
    public class Grid : GridLayout { }
}

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
        static readonly Dictionary<string, Tile> byName = new Dictionary<string, Tile>();
        /// <summary>The placeholder tile of that name, one object per name.</summary>
        internal static Tile Named(string name)
        {
            if (!byName.TryGetValue(name, out Tile t)) byName[name] = t = new Tile { name = name };
            return t;
        }
    }
    public class Tile : TileBase { }

    /// <summary>Cells to tiles.</summary>
    public class Tilemap : GridLayout
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out TileBase t) ? t : null;
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
        }
        internal void CopyFrom(Tilemap o)
        {
            foreach (var kv in o.tiles) tiles[kv.Key] = kv.Value;
        }
    }
}
