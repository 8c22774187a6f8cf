/*
 * Holds the player's video, audio, language and save preferences, applies them through Unity's
 * Screen, QualitySettings and the AudioManager, and persists them to setting.sav in the settings
 * folder. Load reads the file and, when the file is missing or its curCodeVersion is below
 * codeVersion, detects the language from the system and picks a resolution that fits the screen.
 * Save writes a temporary file and then swaps it in. Serialize runs in whichever direction
 * Scribe.mode sets and ends by applying resolution and quality, so both Load and Save reapply
 * them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Valvara.UI;
using Valvara.Util;

namespace Valvara.Manager
{

    public class SettingManager : Singleton<SettingManager>
    {
        /// <summary>
        /// Version stored in the settings file; a value below codeVersion makes Load redo language
        /// and resolution detection.
        /// </summary>
        private int curCodeVersion;//当前版本

        public Vector2Int resolution;
        /// <summary>
        /// Resolution choices offered by index; GetResolution and SetResolution translate between
        /// these indices and the stored width and height.
        /// </summary>
        private List<UnityEngine.Resolution> resolutions;
        public bool fullScreen;
        public int fpsLimit;
        /// <summary>
        /// FPS choices by index; GetFPS maps fpsLimit back to an index and gives 0 when it is
        /// absent.
        /// </summary>
        private readonly int[] fpsInts = new int[] { 60 };
        public float musicValue;
        public float soundValue;

        public bool musicToggle;
        public bool soundToggle;

        public bool fiveToggle;

        public bool scrollView;

        public bool dragCombineToggle;

        private readonly int codeVersion = 1;

        //保存时间
        private readonly int[] saveTimeInts = new int[] { 1, 2, 3 };

        /// <summary>
        /// Stored one higher than the UI index: index 2 is saved as 3, matching saveTimeInts[2].
        /// </summary>
        public int saveTime;
        public bool autoSave;

        private string mLanguage = "en";

        //画质
        public int quality = 3;


        public SettingManager()
        {
            fullScreen = false;
            musicToggle = true;
            soundToggle = true;
            autoSave = true;
            scrollView = true;
            musicValue = 0.5f;
            soundValue = 0.5f;
            saveTime = 1;
            quality = 3;
            resolutions = new List<UnityEngine.Resolution>();
            resolutions.Add(new UnityEngine.Resolution() { width = 1280, height = 720 });
            resolutions.Add(new UnityEngine.Resolution() { width = 1366, height = 768 });
            resolutions.Add(new UnityEngine.Resolution() { width = 1600, height = 900 });
            resolutions.Add(new UnityEngine.Resolution() { width = 1920, height = 1080 });
            resolution.x = 1280;
            resolution.y = 720;
        }

        /// <summary>
        /// Returns the index of the entry matching both width and height, or 0 when none does.
        /// </summary>
        public int GetResolution()
        {
            for (int i = 0; i < resolutions.Count; i++)
            {
                if (resolutions[i].width == resolution.x)
                {
                    if (resolutions[i].height == resolution.y)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Takes an index into resolutions; Screen.SetResolution is called only when that size
        /// differs from the current screen.
        /// </summary>
        public void SetResolution(int value)
        {
            resolution = new Vector2Int(resolutions[value].width, resolutions[value].height);
            if (resolution.x != Screen.width || resolution.y != Screen.height)
            {
                Screen.SetResolution(resolution.x, resolution.y, fullScreen);
            }
        }

        public void UpdateResolution()
        {
            Screen.SetResolution(resolution.x, resolution.y, fullScreen);
        }

        public bool GetFullScreen()
        {
            return fullScreen;
        }

        public void SetFullScreen(bool value)
        {
            if (fullScreen != value)
            {
                fullScreen = value;
                Screen.SetResolution(resolution.x, resolution.y, fullScreen);
            }
        }

        public int GetQuality()
        {
            return quality;
        }

        public void SetQuality(int value)
        {
            quality = value;
            QualitySettings.SetQualityLevel(quality);
        }

        public int GetFPS()
        {
            for (int i = 0; i < fpsInts.Length; i++)
            {
                if (this.fpsLimit == fpsInts[i])
                {
                    return i;
                }
            }
            return 0;
        }

        public int[] FpsInts
        {
            get
            {
                return fpsInts;
            }
        }

        public void SetFPS(int value)
        {
            fpsLimit = fpsInts[value];
        }

        /// <summary>
        /// Effective volume is the slider value times 1 or 0 from the toggle: 0.5 with music on
        /// gives 0.5 and with music off gives 0, while musicValue keeps 0.5 for when music is
        /// turned back on.
        /// </summary>
        public void SetMusicValue(float value)
        {
            musicValue = value;
            Singleton<AudioManager>.Instance.SetMusicVolume(musicValue * (musicToggle ? 1 : 0));
        }

        /// <summary>
        /// Returns the effective value, so it reads 0 while music is toggled off.
        /// </summary>
        public float GetMusicValue()
        {
            return musicValue * (musicToggle ? 1 : 0);
        }

        public void SetMusicToggle(bool value)
        {
            musicToggle = value;
            Singleton<AudioManager>.Instance.SetMusicVolume(musicValue * (musicToggle ? 1 : 0));
        }

        public void SetSoundValue(float value)
        {
            soundValue = value;
            Singleton<AudioManager>.Instance.SetSfxVolume(soundValue * (soundToggle ? 1 : 0));
        }

        public float GetSoundValue()
        {
            return soundValue * (soundToggle ? 1 : 0);
        }

        public void SetSoundToggle(bool value)
        {
            soundToggle = value;
            Singleton<AudioManager>.Instance.SetSfxVolume(soundValue * (soundToggle ? 1 : 0));
        }

        public int[] SaveTimeInts
        {
            get
            {
                return saveTimeInts;
            }
        }

        public int GetSaveTime()
        {
            return saveTime - 1;
        }

        public void SetSaveTime(int value)
        {
            saveTime = value + 1;
        }

        public bool GetAutoSave()
        {
            return autoSave;
        }

        public void SetAutoSave(bool value)
        {
            autoSave = value;
        }

        public void SetFiveToggle(bool value)
        {
            fiveToggle = value;
        }

        public void SetScrollView(bool value)
        {
            scrollView = value;
        }

        public void SetDragCombineToggle(bool value)
        {
            dragCombineToggle = value;
        }

        /// <summary>
        /// 0 selects "en" and 1 selects "cn"; any other value keeps the current language but still
        /// reloads strings, refreshes the UI and saves.
        /// </summary>
        public void SetLanguage(int language)
        {
            switch (language)
            {
                case 0:
                    mLanguage = "en";
                    break;
                case 1:
                    mLanguage = "cn";
                    break;
            }

            StringList.LoadLanguage(mLanguage);

            //界面还在
            Singleton<UIManager>.Instance.RefreshAll();

            //地图对象还在
            if (TransientSingleton<GlobalMapManager>.CurrentInstance != null)
            {
                if (TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap != null)
                {
                    // Text on the map terrain lives outside the UI panels, so it is refreshed
                    // separately whenever a map is loaded.
                    foreach (var item in TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.terrain.GetComponentsInChildren<GlobalText>())
                    {
                        item.Refresh();
                    }
                }
            }

            // Persists the newly chosen language immediately.
            Save();
        }

        public string GetLanguageStr()
        {
            return mLanguage;
        }

        /// <summary>
        /// Codes other than en and cn map to 0.
        /// </summary>
        public int GetLanguage()
        {
            switch (mLanguage)
            {
                case "en":
                    return 0;
                case "cn":
                    return 1;
            }
            return 0;
        }

        public void Load()
        {
            string path = System.IO.Path.Combine(Singleton<FileManager>.Instance.GetSettingFolder(), "setting.sav");
            System.Xml.XmlNode rootNode = Singleton<FileManager>.Instance.BeginLoad(path);
            if (rootNode != null)
            {
                // Serialize takes its direction from the shared Scribe.mode, so the mode must be
                // set first.
                Scribe.mode = LoadSaveMode.Load;
                Serialize(rootNode as System.Xml.XmlElement);
                Singleton<FileManager>.Instance.EndLoad();
                // An older file keeps its loaded values but has its language and resolution
                // redetected and its version raised to codeVersion.
                if (curCodeVersion < codeVersion)
                {
                    curCodeVersion = codeVersion;
                    mLanguage = StringList.GetLanguageCode(Application.systemLanguage);
                    DefResolution();
                    Debug.Log("Language detected: " + mLanguage);
                }
            }
            else
            {
                // No settings file was read, so first-run defaults use the system language and a
                // fitting resolution.
                curCodeVersion = codeVersion;
                mLanguage = StringList.GetLanguageCode(Application.systemLanguage);
                DefResolution();
                Debug.Log("Language detected: " + mLanguage);
            }
        }

        //找一个最适合的分辨率
        private void DefResolution()
        {
            // Scanning from the largest entry picks the biggest size no larger than the screen: a
            // 1600x1000 screen gets 1600x900. A screen smaller than 1280x720 matches none and
            // leaves the resolution unchanged.
            int width = Screen.width;
            int height = Screen.height;
            for (int i = resolutions.Count - 1; i >= 0; i--)
            {
                if (resolutions[i].width <= width)
                {
                    if (resolutions[i].height <= height)
                    {
                        SetResolution(i);
                        return;
                    }
                }
            }
        }

        public void Save()
        {
            Scribe.mode = LoadSaveMode.Save;
            // Writing to setting.tmp first means setting.sav is replaced only after the whole file
            // has been written.
            var path = System.IO.Path.Combine(Singleton<FileManager>.Instance.GetSettingFolder(), "setting.tmp");

            try
            {
                System.Xml.XmlNode rootNode = Singleton<FileManager>.Instance.BeginSave(path, "setting");
                Serialize(rootNode as System.Xml.XmlElement);
                Singleton<FileManager>.Instance.EndSave();
                // File.Delete does nothing when the file is absent, and File.Move fails if the
                // target exists, so the old file is deleted before the move.
                System.IO.File.Delete(System.IO.Path.Combine(Singleton<FileManager>.Instance.GetSettingFolder(), "setting.sav"));
                System.IO.File.Move(path, System.IO.Path.Combine(Singleton<FileManager>.Instance.GetSettingFolder(), "setting.sav"));
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                // Only IO and access errors trigger cleanup of the temporary file; other
                // exceptions are just logged.
                if (ex is System.IO.IOException || ex is UnauthorizedAccessException)
                {
                    try
                    {
                        System.IO.File.Delete(path);
                    }
                    catch
                    {
                        // If the temporary file could not be deleted because it is read-only, the
                        // flag is cleared and the delete is retried; any other failure is
                        // rethrown.
                        var attributes = System.IO.File.GetAttributes(path);
                        if ((attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                        {
                            attributes = attributes & ~System.IO.FileAttributes.ReadOnly;
                            System.IO.File.SetAttributes(path, attributes);
                            System.IO.File.Delete(path);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
        }

        public void Serialize(System.Xml.XmlElement rootNode)
        {
            Scribe.SerializeString(rootNode, "language", ref mLanguage);
            if (Scribe.mode == LoadSaveMode.Load)
            {
                // A stored code that is not among the known languages falls back to en.
                if (!StringList.GetAllLanguageCodes().Contains(mLanguage))
                {
                    mLanguage = "en";
                }
            }
            Scribe.SerializeInt(rootNode, "curCodeVersion", ref curCodeVersion);
            //video
            Scribe.SerializeVector2Int(rootNode, "resolution", ref resolution);
            Scribe.SerializeBool(rootNode, "fullScreen", ref fullScreen);
            Scribe.SerializeInt(rootNode, "quality", ref quality);
            Scribe.SerializeInt(rootNode, "fpsLimit", ref fpsLimit);
            //audio
            Scribe.SerializeFloat(rootNode, "musicValue", ref musicValue);
            Scribe.SerializeFloat(rootNode, "soundValue", ref soundValue);
            Scribe.SerializeBool(rootNode, "musicToggle", ref musicToggle);
            Scribe.SerializeBool(rootNode, "soundToggle", ref soundToggle);
            //sys
            Scribe.SerializeInt(rootNode, "saveTime", ref saveTime);
            Scribe.SerializeBool(rootNode, "autoSave", ref autoSave);

            Scribe.SerializeBool(rootNode, "fiveToggle", ref fiveToggle);

            Scribe.SerializeBool(rootNode, "scrollView", ref scrollView);
            Scribe.SerializeBool(rootNode, "dragCombineToggle", ref dragCombineToggle);

            Screen.SetResolution(resolution.x, resolution.y, fullScreen);
            QualitySettings.SetQualityLevel(quality);
        }
    }
}
