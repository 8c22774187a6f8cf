/*
 * Records which direction key the player picked, starting at "Dir1".
 */
using UnityEngine.UI;

namespace Valvara.UI
{
    public class SelectDirectionPanel : UIPanel
    {
        private string key = "Dir1";

        public void SelectDir(string key)
        {
            this.key = key;
        }
        
        public void StartDir()
        {
        }
    }
}
