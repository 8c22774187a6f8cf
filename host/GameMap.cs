// `show`'s map part: what stands on the map the player is looking at.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valvara.Manager;

namespace Valvara.Host
{
    static class GameMap
    {
        public static IEnumerable<string> Lines()
        {
            if (!(Singleton<GameManager>.Instance.GetGameState() is GameStateGame game) || !game.loadComplete) yield break;
            MapManager map = TransientSingleton<GlobalMapManager>.CurrentInstance.CurMapManager;
            UnityEngine.Camera cam = UnityEngine.Camera.main;
            if (cam != null) yield return string.Format(CultureInfo.InvariantCulture, "camera {0:0.##},{1:0.##} zoom={2:0.##}", cam.transform.position.x, cam.transform.position.y, cam.orthographicSize);
            foreach (Actor a in TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => x.mapManager == map && !x.destory))
                yield return Line("thing", a, (a.NeedSun ? " shadowed" : "") + (a.isLock ? " locked" : "") + (a.beCarry ? " carried" : "") + (a.actorState == ActorState.Fly ? " flying" : ""));
            if (!TransientSingleton<GlobalMapManager>.CurrentInstance.IsMainMap) yield break;
            foreach (Animal a in TransientSingleton<AnimalManager>.CurrentInstance.animalList.Where(x => x.model.activeSelf))
                yield return Line("animal", a, " power=" + a.power + " job=" + (a.acceptJobManager.GetJob?.GetType().Name ?? "none"));
            foreach (StaticBuilding b in TransientSingleton<BuildingManager>.CurrentInstance.StaticBuildings)
                yield return Line("building", b, " level=" + b.level + " " + b.buildingState);
            foreach (Bubble b in map.astarPath.AllNode.SelectMany(n => n.bubbles))
                yield return Line("bubble", b, "");
            foreach (Model m in TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => x.mapManager == map && !x.destory).Concat<Model>(TransientSingleton<AnimalManager>.CurrentInstance.animalList))
                if (Hud(m) is string h) yield return h;
        }

        /// <summary>The HUD showing over a thing or animal: its icons (Model/Hud) and 3D labels (texts, bar width).</summary>
        static string Hud(Model m)
        {
            if (m.model == null || !m.model.activeInHierarchy) return null;
            var parts = new List<string>();
            UnityEngine.Transform icons = m.model.transform.Find("Model/Hud");
            if (icons != null) parts.AddRange(icons.Cast<UnityEngine.Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            foreach (Valvara.UI3D.HUDLabel3D l in m.model.GetComponentsInChildren<Valvara.UI3D.HUDLabel3D>())
                parts.Add(l.GetType().Name + (l.slider != null ? string.Format(CultureInfo.InvariantCulture, " bar={0:0.##}", l.slider.size.x) : "")
                    + string.Concat(l.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => " \"" + t.text + "\"")));
            return parts.Count == 0 ? null : Line("hud", m, " " + string.Join(" ", parts));
        }

        static string Line(string kind, Model m, string state) =>
            string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.##},{3:0.##}{4}", kind, m.config.id, m.GetPos.x, m.GetPos.y, state);
    }
}
