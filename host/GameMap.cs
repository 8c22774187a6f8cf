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
            foreach (Actor a in TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => x.mapManager == map && !x.destory))
                yield return Line("thing", a, (a.NeedSun ? " shadowed" : "") + (a.isLock ? " locked" : "") + (a.beCarry ? " carried" : ""));
            if (!TransientSingleton<GlobalMapManager>.CurrentInstance.IsMainMap) yield break;
            foreach (Animal a in TransientSingleton<AnimalManager>.CurrentInstance.animalList.Where(x => x.model.activeSelf))
                yield return Line("animal", a, " power=" + a.power + " job=" + (a.acceptJobManager.GetJob?.GetType().Name ?? "none"));
            foreach (StaticBuilding b in TransientSingleton<BuildingManager>.CurrentInstance.StaticBuildings)
                yield return Line("building", b, " level=" + b.level + " " + b.buildingState);
            foreach (Bubble b in map.astarPath.AllNode.SelectMany(n => n.bubbles))
                yield return Line("bubble", b, "");
        }

        static string Line(string kind, Model m, string state) =>
            string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.##},{3:0.##}{4}", kind, m.config.id, m.GetPos.x, m.GetPos.y, state);
    }
}
