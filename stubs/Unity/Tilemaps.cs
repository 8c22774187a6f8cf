// Stand-in for UnityEngine.Grid/GridLayout, BoundsInt and the Tilemap package (UnityEngine.Tilemaps: Tilemap, TileBase, Tile).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public struct BoundsInt
    {
        public Vector3Int position, size;
        public BoundsInt(Vector3Int position, Vector3Int size) { this.position = position; this.size = size; }
        public BoundsInt(int xMin, int yMin, int zMin, int sizeX, int sizeY, int sizeZ) : this(new Vector3Int(xMin, yMin, zMin), new Vector3Int(sizeX, sizeY, sizeZ)) { }
        public int x => position.x;
        public int y => position.y;
        public int z => position.z;
        public int xMin => position.x;
        public int yMin => position.y;
        public int zMin => position.z;
        public int xMax => position.x + size.x;
        public int yMax => position.y + size.y;
        public int zMax => position.z + size.z;
        public Vector3Int min => position;
        public Vector3Int max => position + size;
        public bool Contains(Vector3Int p) => p.x >= xMin && p.y >= yMin && p.z >= zMin && p.x < xMax && p.y < yMax && p.z < zMax;
        public override string ToString() => $"Position: {position}, Size: {size}";
    }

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
    public class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Cells to tiles, with per-cell colours; positions through the parent Grid.</summary>
    public class Tilemap : GridLayout
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        readonly Dictionary<Vector3Int, Color> colors = new Dictionary<Vector3Int, Color>();
        public Color color = Color.white;
        public GridLayout layoutGrid => GetComponentInParent<Grid>(true) ?? (GridLayout)this;
        public new Vector3 CellToWorld(Vector3Int cell) => layoutGrid == this ? base.CellToWorld(cell) : layoutGrid.CellToWorld(cell);
        public new Vector3Int WorldToCell(Vector3 world) => layoutGrid == this ? base.WorldToCell(world) : layoutGrid.WorldToCell(world);
        public new Vector3 GetCellCenterWorld(Vector3Int cell) => layoutGrid == this ? base.GetCellCenterWorld(cell) : layoutGrid.GetCellCenterWorld(cell);

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out TileBase t) ? t : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;
        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
        }
        public void SetColor(Vector3Int position, Color c) => colors[position] = c;
        public Color GetColor(Vector3Int position) => colors.TryGetValue(position, out Color c) ? c : Color.white;
        /// <summary>Nothing is drawn here, so there is nothing to refresh.</summary>
        public void RefreshAllTiles() { }
        public BoundsInt cellBounds
        {
            get
            {
                if (tiles.Count == 0) return new BoundsInt(Vector3Int.zero, Vector3Int.zero);
                int x0 = tiles.Keys.Min(p => p.x), y0 = tiles.Keys.Min(p => p.y), z0 = tiles.Keys.Min(p => p.z);
                int x1 = tiles.Keys.Max(p => p.x), y1 = tiles.Keys.Max(p => p.y), z1 = tiles.Keys.Max(p => p.z);
                return new BoundsInt(x0, y0, z0, x1 - x0 + 1, y1 - y0 + 1, z1 - z0 + 1);
            }
        }
        /// <summary>Every set cell (for the loader, the cloner and the host).</summary>
        public IEnumerable<KeyValuePair<Vector3Int, TileBase>> AllTiles => tiles;
        internal void CopyFrom(Tilemap o)
        {
            foreach (var kv in o.tiles) tiles[kv.Key] = kv.Value;
            foreach (var kv in o.colors) colors[kv.Key] = kv.Value;
        }
    }
}
