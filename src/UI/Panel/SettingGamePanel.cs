/*
 * In-game version of the settings panel. Opening it closes the game panel's info panel, and it
 * adds buttons to return to the title screen, save, or quit.
 */
using Valvara.Manager;

namespace Valvara.UI
{
    public class SettingGamePanel : SettingPanel
    {
        public override void Show()
        {
            base.Show();
            UIManager.Instance.GetPanel<GamePanel>().infoPanel.Close();
        }

        public void BackMenu()
        {
            // Close, inherited from SettingPanel, saves settings before the state changes.
            Close();
            GameManager.Instance.SetState(new GameStateTitle());
        }

        public void Save()
        {
            Close();
            // Settings are saved by Close, and then the game is written to the path from
            // GetSavePath.
            FileManager.Instance.SaveGame(FileManager.Instance.GetSavePath());
        }

        public void ExitGame()
        {
            Close();
            UnityEngine.Application.Quit();
        }
    }
}
