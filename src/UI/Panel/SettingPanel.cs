/*
 * Builds the settings panel. Refresh refills each dropdown's option strings and sets every control
 * from SettingManager without firing its handler. It then connects each control's change event to
 * the matching SettingManager setter. Dropdown setters receive the selected index, so option order
 * must match the order SettingManager uses. Close persists the settings.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class SettingPanel : UIPanel
    {
        /// <summary>
        /// These lists are cleared and refilled on every refresh, so options are not duplicated.
        /// </summary>
        private readonly List<string> resolutionStrs = new();

        private readonly List<string> uiScaleStrs = new();

        private readonly List<string> qualityStrs = new();

        private readonly List<string> fpsStrs = new();

        private readonly List<string> languageStrs = new();

        private readonly List<string> saveTimeStrs = new();

        public TMP_Dropdown resolutionDropdown;

        public Toggle fullScreenToggle;

        public TMP_Dropdown usScaleDropdown;

        public TMP_Dropdown qualityLevelDropdown;

        public TMP_Dropdown fpsLimitDropdown;

        public TMP_Dropdown languageDropdown;

        public Slider musicSlider;

        public Toggle musicToggle;

        public Slider soundSlider;

        public Toggle soundToggle;

        public TMP_Dropdown saveTimeDropdown;

        public Toggle autoSaveToggle;

        public Toggle fiveToggle;

        public Toggle scrollViewToggle;

        protected override void Refresh()
        {
            //分辨率
            resolutionStrs.Clear();
            // SetResolution receives the index into this list, so 0 means 1280x720 and 3 means
            // 1920x1080.
            resolutionStrs.Add("1280x720");
            resolutionStrs.Add("1366x768");
            resolutionStrs.Add("1600x900");
            resolutionStrs.Add("1920x1080");
            resolutionDropdown.ClearOptions();
            resolutionDropdown.AddOptions(resolutionStrs);
            resolutionDropdown.SetValueWithoutNotify(SettingManager.Instance.GetResolution());
            resolutionDropdown.onValueChanged.AddListener(SettingManager.Instance.SetResolution);

            //全屏
            fullScreenToggle.isOn = SettingManager.Instance.GetFullScreen();
            fullScreenToggle.onValueChanged.AddListener(SettingManager.Instance.SetFullScreen);

            //UI缩放
            uiScaleStrs.Clear();
            // Gives the three options 1, 1.25 and 1.5. ToString uses the current culture, so the
            // decimal separator can differ.
            for (int i = 0; i < 3; i++)
            {
                uiScaleStrs.Add((1 + 0.25f * i).ToString());
            }

            usScaleDropdown.ClearOptions();
            usScaleDropdown.AddOptions(uiScaleStrs);

            //质量
            var names = QualitySettings.names;

            qualityStrs.Clear();
            for (int i = 0; i < names.Length; i++)
            {
                // Quality names are localized through StringList, and each list index stays equal
                // to its quality level index passed to SetQuality.
                qualityStrs.Add(StringList.Get(QualitySettings.names[i]));
            }

            qualityLevelDropdown.ClearOptions();
            qualityLevelDropdown.AddOptions(qualityStrs);
            qualityLevelDropdown.SetValueWithoutNotify(SettingManager.Instance.GetQuality());
            qualityLevelDropdown.onValueChanged.AddListener(SettingManager.Instance.SetQuality);


            //帧数
            var fpsLimits = SettingManager.Instance.FpsInts;
            fpsStrs.Clear();
            for (int i = 0; i < fpsLimits.Length; i++)
            {
                // A limit of 60 shows as "60Hz". SetFPS receives the option index, not the number.
                fpsStrs.Add(fpsLimits[i].ToString() + "Hz");
            }

            fpsLimitDropdown.ClearOptions();
            fpsLimitDropdown.AddOptions(fpsStrs);
            fpsLimitDropdown.SetValueWithoutNotify(SettingManager.Instance.GetFPS());
            fpsLimitDropdown.onValueChanged.AddListener(SettingManager.Instance.SetFPS);

            //语言
            languageStrs.Clear();
            // Index 0 is English and index 1 is Simplified Chinese, which are the values
            // SetLanguage receives.
            languageStrs.Add(StringList.Get("English"));
            languageStrs.Add(StringList.Get("简体中文"));
            languageDropdown.ClearOptions();
            languageDropdown.AddOptions(languageStrs);
            languageDropdown.SetValueWithoutNotify(SettingManager.Instance.GetLanguage());
            languageDropdown.onValueChanged.AddListener(SettingManager.Instance.SetLanguage);

            //音量
            musicSlider.SetValueWithoutNotify(SettingManager.Instance.musicValue);
            musicSlider.onValueChanged.AddListener(SettingManager.Instance.SetMusicValue);
            soundSlider.SetValueWithoutNotify(SettingManager.Instance.soundValue);
            soundSlider.onValueChanged.AddListener(SettingManager.Instance.SetSoundValue);
            musicToggle.isOn = SettingManager.Instance.musicToggle;
            musicToggle.onValueChanged.AddListener(SettingManager.Instance.SetMusicToggle);
            soundToggle.isOn = SettingManager.Instance.soundToggle;
            soundToggle.onValueChanged.AddListener(SettingManager.Instance.SetSoundToggle);


            //存档
            var saveTimes = SettingManager.Instance.SaveTimeInts;
            saveTimeStrs.Clear();
            for (int i = 0; i < saveTimes.Length; i++)
            {
                // StringList formats the "Day" text with each save interval. SetSaveTime receives
                // the option index.
                saveTimeStrs.Add(StringList.Get("Day", saveTimes[i]));
            }

            saveTimeDropdown.ClearOptions();
            saveTimeDropdown.AddOptions(saveTimeStrs);
            saveTimeDropdown.SetValueWithoutNotify(SettingManager.Instance.GetSaveTime());
            saveTimeDropdown.onValueChanged.AddListener(SettingManager.Instance.SetSaveTime);
            autoSaveToggle.isOn = SettingManager.Instance.GetAutoSave();
            autoSaveToggle.onValueChanged.AddListener(SettingManager.Instance.SetAutoSave);


            //其他
            fiveToggle.isOn = SettingManager.Instance.fiveToggle;
            fiveToggle.onValueChanged.AddListener(SettingManager.Instance.SetFiveToggle);

            scrollViewToggle.isOn = SettingManager.Instance.scrollView;
            scrollViewToggle.onValueChanged.AddListener(SettingManager.Instance.SetScrollView);
        }

        public override void Close()
        {
            base.Close();

            // Settings are saved after the panel closes, and every subclass's Close path passes
            // through here.
            SettingManager.Instance.Save();
        }
    }
}
