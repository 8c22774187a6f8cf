/*
 * Opens the ExploringlyPanel when this object's collider receives a mouse click.
 */
using UnityEngine;
using Valvara.Manager;
using Valvara.UI;
using Valvara.UI3D;
namespace Valvara
{
public class MapPoint : MonoBehaviour
{
    private void OnMouseDown() {
        UIManager.Instance.GetPanel<ExploringlyPanel>().Show();
    }
}

}
