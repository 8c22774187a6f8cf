/*
 * Plays the toggle's open or close animation when its value changes, and skips it when layer 0
 * already sits in the matching end state; isOn leads to Toggle_Close and off leads to Toggle_Open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valvara.UI
{
    public class ToggleAnimation : MonoBehaviour
    {
        public void Event()
        {
            if (GetComponent<Toggle>().isOn)
            {
                if (!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Toggle_Closed"))
                {
                    GetComponent<Animator>().Play("Toggle_Close");
                }
            }
            else
            {
                if (!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Toggle_Opened"))
                {
                    GetComponent<Animator>().Play("Toggle_Open");
                }
            }
        }
    }
}
