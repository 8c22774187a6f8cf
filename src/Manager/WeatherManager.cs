/*
 * Selects the current weather config and, on a timer advanced once per in-game minute while
 * weather is allowed, drops actors from the sky. NewGame starts with "weather_1001" and a tick
 * event whose callback is TickEvent; TickDay keeps that config for the first days and afterwards
 * draws one by weight. Serialize saves or restores the config and the timer, and re-attaches the
 * callback after a load.
 */
using System.Xml;
using Valvara.Util;
using UnityEngine;
using Valvara.Manager;

namespace Valvara.Manager
{
    public class WeatherManager : TransientSingleton<WeatherManager>
    {
        public WeatherConfig weatherConfig;

        private TickEvent tickEvent;
        private Vector2 startPos = new Vector2(10, -5);

        /// <summary>
        /// Replaces the field initializer: screen y grows upward, so this point lies 10 pixels from
        /// the left edge and 5 below the top.
        /// </summary>
        public WeatherManager() { startPos = new Vector2(10, Screen.height-5); }

        public void NewGame()
        {
            weatherConfig = DefDatabase<WeatherConfig>.GetNamed("weather_1001", true);
            tickEvent = new TickEvent(weatherConfig.time, TickEvent, true);
            TransientSingleton<GameCameraManager>.CurrentInstance.ChangeWeather(weatherConfig);
        }

        public void TickMin()
        {
            if (TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
            {
                tickEvent.Tick();
            }
        }

        private RaycastHit hit;

        public void TickEvent()
        {
            // Spawns only when flyToggle is on, the main map is active and a ray through the
            // corner point hits something within 100 units. Each actor lands at the hit point plus
            // a random offset inside a unit circle in the XY plane, since the Vector2-to-Vector3
            // cast sets z to 0.
            if (TransientSingleton<GameDataManager>.CurrentInstance.flyToggle && GlobalMapManager.CurrentInstance.IsMainMap &&
                Physics.Raycast(Camera.main.ScreenPointToRay(startPos), out hit, 100f))
            {
                for (int i = 0; i < weatherConfig.num.Value; i++)
                {
                    ActorManager.CurrentInstance.CreatActor(
                        DefDatabase<ActorConfig>.GetNamed(weatherConfig.drop, true), hit.point+(Vector3)Random.insideUnitCircle, GlobalMapManager.CurrentInstance.MainMap).SetFly();
                }
            }
        }

        public void TickDay()
        {
            // On days below 3 the weather is always reset to the starting config.
            if (TimeManager.CurrentInstance.CurDay() < 3)
            {
                weatherConfig = DefDatabase<WeatherConfig>.GetNamed("weather_1001", true);
                tickEvent.Reset(weatherConfig.time);
                TransientSingleton<GameCameraManager>.CurrentInstance.ChangeWeather(weatherConfig);
                return;
            }
            // Picks by weight: a roll of 0–99 has each config's weight subtracted in turn. With
            // weights 50, 30 and 20, a roll of 65 becomes 15 and selects the second config; when
            // the roll exceeds the total weight, the weather and its timer stay unchanged.
            int rand = Random.Range(0, 100);

            foreach (WeatherConfig def in DefDatabase<WeatherConfig>.AllDefs)
            {
                if (rand < def.random)
                {
                    weatherConfig = def;
                    tickEvent.Reset(def.time);
                    TransientSingleton<GameCameraManager>.CurrentInstance.ChangeWeather(def);

                    return;
                }

                rand -= def.random;
            }
        }

        public void Update(float deltaTime)
        {
        }

        public void Serialize(XmlElement rootData)
        {
            Scribe.SerializeConfig(rootData, ref weatherConfig);
            TransientSingleton<GameCameraManager>.CurrentInstance.ChangeWeather(weatherConfig);
            Scribe.SerializeTickEvent(FileManager.Instance.GetNode(rootData, "TickEvent", null), ref tickEvent);
            if (Scribe.mode == LoadSaveMode.Load)
            {
                tickEvent.SetCall(TickEvent);
            }
        }
    }
}
