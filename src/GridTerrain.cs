/*
 * A scene tile map that registers itself with GlobalMapManager on Awake and repaints background
 * cells to match node states. The tile to paint is chosen by a size number parsed from the current
 * tile's name, and only the terrain with id 0 is repainted. Two unlock helpers each show the
 * UnlockLabel of one child in an unlock grid and hide the labels of the children after it.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using Valvara.Manager;

namespace Valvara
{
public class GridTerrain : MonoBehaviour
{
    public int id;
    public Grid grid;
    public Tilemap backGroud;
    public Tilemap block;
    public Tilemap onlyWalk;
    public Vector2 min =new Vector2(-23f,-2.25f);
    public Vector2 max = new Vector2(26f,24.25f);
    public TileBase[] tiles;
    public TileBase[] maskTiles;
    public TileBase[] dirMaskTiles;
    public Transform unlockGrid;
    public Transform unlockBuildingGrid;
    public Transform initGrid;
    int index;

    private void Awake() {
        TransientSingleton<GlobalMapManager>.CurrentInstance.AddGridTerrain(this);
    }

    public void SetNodeTile(AstarClass.Node node, AstarClass.NodeState nodeState){
        // Terrains with any other id ignore node state changes.
        if(id==0){
        var name=backGroud.GetTile(new Vector3Int(node.x,node.y,0)).name;
        // Names are split on underscores. A name like a_2_unlock, a_2_x_dir or a_2 yields 2. size
        // then picks element size - 1 from the tile arrays, so 2 selects the second tile.
        var nameSplit=name.Split("_".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
        int size = 0;
        if(name.EndsWith("unlock")){
            size=int.Parse(nameSplit[nameSplit.Length-2]);
        }
        else if(name.EndsWith("dir"))
        {
            size=int.Parse(nameSplit[nameSplit.Length-3]);
        }
        else{
            size=int.Parse(nameSplit[nameSplit.Length-1]);
        }
        switch (nodeState)
        {
            // Lock and Mask both paint the mask tile; any other state leaves the cell as it is.
            default:
                break;
            case AstarClass.NodeState.Lock:
                backGroud.SetTile(new Vector3Int(node.x,node.y,0), maskTiles[size-1]);
            break;
            case AstarClass.NodeState.Mask:
                backGroud.SetTile(new Vector3Int(node.x,node.y,0), maskTiles[size-1]);
                break;
            case AstarClass.NodeState.DirMask:
                backGroud.SetTile(new Vector3Int(node.x,node.y,0), dirMaskTiles[size-1]);
               break;
            case AstarClass.NodeState.Normal:
                backGroud.SetTile(new Vector3Int(node.x,node.y,0), tiles[size-1]);
                break;
        }
        }
    }

    public void UpdateUnlock(int unlockIndex)
    {
        // An index at or beyond the child count changes nothing, and children before the index
        // keep their label state.
        if (unlockIndex < unlockGrid.childCount)
        {
            unlockGrid.GetChild(unlockIndex).Find("UnlockLabel").gameObject.SetActive(true);
            for (int i = unlockIndex +1; i < unlockGrid.childCount; i++)
            {
                if (unlockGrid.GetChild(i).Find("UnlockLabel") != null)
                {
                    unlockGrid.GetChild(i).Find("UnlockLabel").gameObject.SetActive(false);

                }
            }
        }
    }
    
    public void UpdateBuildingUnlock(int unlockBuildingIndex)
    {
        // Works like UpdateUnlock, but a missing unlockBuildingGrid is also tolerated.
        if (unlockBuildingGrid != null&& unlockBuildingIndex < unlockBuildingGrid.childCount)
        {
            unlockBuildingGrid.GetChild(unlockBuildingIndex).Find("UnlockLabel").gameObject.SetActive(true);
            for (int i = unlockBuildingIndex +1; i < unlockBuildingGrid.childCount; i++)
            {
                if (unlockBuildingGrid.GetChild(i).Find("UnlockLabel") != null)
                {
                    unlockBuildingGrid.GetChild(i).Find("UnlockLabel").gameObject.SetActive(false);

                }
            }
        }
    }
}

}
