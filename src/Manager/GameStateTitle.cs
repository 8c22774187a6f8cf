/*
 * Runs the title screen. Constructing the state loads the "Title" scene and starts the title
 * music, Init shows the title panel, and Destroy clears every UI panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Valvara.Manager
{
    /// <summary>
    /// 游戏状态-主页
    /// </summary>
    public class GameStateTitle : GameState
    {
        #region 生命周期
        public GameStateTitle()
        {
            // The scene load is requested at construction, before Init shows the panel.
            SceneManager.LoadScene("Title");
            Singleton<MusicManager>.Instance.OnTitle();
        }
        public override void Init()
        {
            Singleton<UIManager>.Instance.GetPanel<UI.GameStateTitlePanel>().Show();
        }
        public override void Destroy()
        {
            Singleton<UIManager>.Instance.Clear();
        }
        #endregion
    }
}
