/*
 * Handles clicks on a placed building, but only while DirectionManager.CanWeather allows it, and
 * chooses what to do by the StaticBuilding's state. A complete building forwards the click to its
 * actor. A normal one plays feedback and opens the info panel. Any other state shows an upgrading
 * message. Init hides the optional effect object, ShowPanel opens the panel named by uiName, and
 * Close is an empty hook for subclasses.
 */
using Valvara.Manager;

namespace Valvara
{
    public class ThingCom_Building : ThingCom
    {
        public string uiName;
        public UnityEngine.GameObject effect;

        protected override void Init()
        {
            if (effect != null)
            {
                effect.SetActive(false);
            }
        }

        public virtual void Click()
        {
            if (TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
            {
                if (((StaticBuilding)actor).buildingState == BuildingState.Complete)
                {
                    actor.Click();
                }
                else if (((StaticBuilding)actor).buildingState == BuildingState.Normal)
                {
                    // Expects a child named Model whose Animator has an Actor_Q state.
                    transform.Find("Model").GetComponent<UnityEngine.Animator>().Play("Actor_Q");
                    Singleton<AudioManager>.Instance.Play(Singleton<MusicManager>.Instance.GetSound("uiclick"), null);
                    // Unity names instantiated copies with a (Clone) suffix, so the suffix is
                    // stripped to get the config name. The config's type then finds the building
                    // instance that the info panel shows.
                    Singleton<UIManager>.Instance.GetPanel<UI.GamePanel>().infoPanel.Show(TransientSingleton<BuildingManager>.CurrentInstance.Find(DefDatabase<StaticBuildingConfig>.GetNamed(gameObject.name.Replace("(Clone)", ""), true).type));
                }
                else
                {
                    Singleton<UIManager>.Instance.GetPanel<UI.GameMessagePanel>().Show(StringList.Get("Upgrading..."), null);
                }
            }
        }

        public void ShowPanel()
        {
            Singleton<UIManager>.Instance.GetPanel(uiName).Show();
        }

        public virtual void Close()
        {
        }
    }
}
