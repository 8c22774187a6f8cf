/*
 * Starts a new game from character creation: builds NewGameData from whether the male toggle is
 * on, calls GameManager.NewGame, then closes LoadGamePanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class CreatPanel : UIPanel
    {
        public Toggle maleToggle;
        public Toggle femaleToggle;


        public void Sure()
        {
            new NewGameData(maleToggle.isOn);
            Singleton<GameManager>.Instance.NewGame();
            Singleton<UIManager>.Instance.GetPanel<LoadGamePanel>().Close();
        }
    }
}
