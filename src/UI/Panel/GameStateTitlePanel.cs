/*
 * Title screen panel. Refresh picks the title image from sprites by the language index from
 * SettingManager, so sprites needs one entry per language value. OnContinueGame takes the current
 * save from FileManager and stores its file name as cachePath. It then makes a new GameStateGame
 * the active state through GameManager before calling Load on it with the save's path. New game
 * opens LoadGamePanel, Settings opens SettingPanel and Quit exits the application; the other
 * handlers have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class GameStateTitlePanel : UIPanel
    {
        public Sprite[] sprites;
        public Image image;
        public Button continueGameButton;
        public Button loadGameButton;
        public Button creditsButton;
        public GameObject langButton;
        public GameObject langGrid;

        protected override void Init()
        {
        }

        private bool CanAlreadyPlay()
        {
            return true;
        }

        protected override void Refresh()
        {
            image.sprite = sprites[Singleton<SettingManager>.Instance.GetLanguage()];
        }

        public void OnNewGame()
        {
            Singleton<UIManager>.Instance.GetPanel<LoadGamePanel>().Show();
        }

        public void OnContinueGame()
        {
            var save = Singleton<FileManager>.Instance.GetCurrentSave();
            Singleton<FileManager>.Instance.cachePath = System.IO.Path.GetFileName(save.GetPath());
            var gameStateGame = new GameStateGame();
            Singleton<GameManager>.Instance.SetState(gameStateGame);
            gameStateGame.Load(save.GetPath());
        }

        public void OnLoadGame()
        {
        }

        public void OnTutorial()
        {
        }

        public void OnChallenges()
        {
        }

        public void OnSettings()
        {
            Singleton<UIManager>.Instance.GetPanel<SettingPanel>().Show();
        }

        public void OnQuit()
        {
            Application.Quit();
        }

        public void OnCredits()
        {
        }

        public void OnSwitchPlanet()
        {
        }

        public void OnAchievements()
        {
        }
    }
}
