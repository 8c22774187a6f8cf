/*
 * Runs once at startup. Init loads the tables, file system, settings and string list in that
 * order, then switches the game to the logo state.
 */
using UnityEngine;

namespace Valvara.Manager
{
    /// <summary>
    /// 游戏状态-初始化
    /// </summary>
    public class GameStateInit : GameState
    {
        #region 功能
        #endregion
        #region 生命周期
        public override void Init()
        {
            Singleton<TabelManager>.Instance.Init();
            Singleton<FileManager>.Instance.Init();
            Singleton<SettingManager>.Instance.Load();
            StringList.Init();
            // The state switch comes last, so the logo state starts only after all the startup
            // data has been loaded.
            Singleton<GameManager>.Instance.SetState(new GameStateLogo());
        }
        #endregion
    }
}
