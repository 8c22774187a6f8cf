using Valvara.Manager;

namespace Valvara.UI
{
    public class LogoPanel : UIPanel
    {
        public override void UpdateFrame(float timeStep)
        {
            bool input = UnityEngine.Input.GetMouseButtonDown(0);
            if (input) OnEnd();
        }

        public void OnEnd()
        {
            Close();
            Singleton<GameManager>.Instance.SetState(new GameStateTitle());
        }
    }
}
