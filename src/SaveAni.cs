/*
 * Shows a saving indicator for three seconds after Show, turning the rotate object about z in 30
 * degree jumps, then hides its own game object.
 */
using UnityEngine;

namespace Valvara
{
    public class SaveAni : MonoBehaviour
    {
        public GameObject rotate;
        float time = 3;

        public void Show()
        {
            time = 3;

            gameObject.SetActive(true);
        }
        void Update()
        {
            if (gameObject.activeInHierarchy)
            {
                if (time > 0)
                {
                    this.time -= Time.deltaTime;

                    // time % 1 keeps the fractional second, and 12 slices of it give indexes 0 to
                    // 11. At time 2.5 the index is 6, so the angle is 180, and it steps down each
                    // twelfth of a second.
                    int angle = (int)(time % 1 * 12) * 30;

                    rotate.transform.localRotation = Quaternion.Euler(0, 0, angle);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
