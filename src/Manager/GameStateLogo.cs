/*
 * The logo state only shows the logo panel, and does so as soon as it is constructed.
 */
using UnityEngine;

namespace Valvara.Manager
{
    /// <summary>
    /// 游戏状态-Logo
    /// </summary>
    public class GameStateLogo : GameState
    {
        #region 生命周期
        public GameStateLogo()
        {
            Singleton<UIManager>.Instance.GetPanel<UI.LogoPanel>().Show();
        }
        #endregion
    }
}
