/*
 * Keeps the logo screen up until the left mouse button is pressed, then closes it and switches the
 * game to the title state.
 */
using Valvara.Manager;

namespace Valvara.UI
{
    public class LogoPanel : UIPanel
    {
        public override void UpdateFrame(float timeStep)
        {
            if (UnityEngine.Input.GetMouseButtonDown(0)) OnEnd();
        }

        public void OnEnd()
        {
            Close();
            Singleton<GameManager>.Instance.SetState(new GameStateTitle());
        }
    }
}
