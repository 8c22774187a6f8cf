/*
 * Save-slot cell for the load screen. Show reads summary attributes from the save file's
 * "save-game" root element, or shows the empty marker when the slot has no file name. New, Load
 * and Delete act on the index and file name stored by Show. New and Load both point FileManager's
 * mPath and cachePath at the slot's file before starting or loading the game, then close
 * LoadGamePanel.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class LoadLabel : UILabel
    {
        public Sprite[] lvSprites;
        public Image lvBack;
        string fileName;
        int index;
        public GameObject empty;
        public Image iconLabel;
        public TMP_Text label;
        public TMP_Text gameTimeLabel;
        public TMP_Text pointLabel;
        public TMP_Text saveTime;
        public TMP_Text saveTime2;

        public void Show(int index, string fileName)
        {
            this.index = index;
            this.fileName = fileName;
            if (string.IsNullOrEmpty(fileName))
            {
                empty.SetActive(true);
                return;
            }
            empty.SetActive(false);
            label.text = StringList.Get("SaveNumber", index + 1);
            string path = Path.Combine(Singleton<FileManager>.Instance.GetSaveFolder(), fileName);
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities referenced
            // by the file.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);
            var xmlSelectNode = (XmlElement)xmlDoc.SelectSingleNode("save-game");
            pointLabel.text = xmlSelectNode.GetAttribute("point");
            string gameTime = xmlSelectNode.GetAttribute("gameTime");
            // Replaces each "H" and "M" in the stored play time with its localized unit text.
            gameTime = gameTime.Replace("H", StringList.Get("H")).Replace("M", StringList.Get("M"));
            gameTimeLabel.text = gameTime;
            // Saves without a headIndex attribute fall back to the first portrait config.
            int headIndex = 0;
            if (xmlSelectNode.HasAttribute("headIndex"))
            {
                headIndex = int.Parse(xmlSelectNode.GetAttribute("headIndex"));
            }
            iconLabel.sprite = DefDatabase<PortraitConfig>.AllDefs[headIndex].Icon;
            // The level attribute is 1-based: level 1 selects lvSprites[0].
            lvBack.sprite = lvSprites[int.Parse(xmlSelectNode.GetAttribute("level")) - 1];
            saveTime.text = xmlSelectNode.GetAttribute("systemTime");
            saveTime2.text = xmlSelectNode.GetAttribute("systemTime2");
        }

        public void New()
        {
            // An empty slot gets a name built from its index, so slot 2 becomes "save_2.sav".
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = "save_" + index.ToString() + ".sav";
            }
            Singleton<FileManager>.Instance.mPath = fileName;
            Singleton<FileManager>.Instance.cachePath = fileName;
            new NewGameData(false);
            Singleton<GameManager>.Instance.NewGame();
            Singleton<UIManager>.Instance.GetPanel<LoadGamePanel>().Close();
        }

        public void Load()
        {
            Singleton<FileManager>.Instance.mPath = fileName;
            Singleton<FileManager>.Instance.cachePath = fileName;
            Singleton<GameManager>.Instance.LoadGame();
            Singleton<UIManager>.Instance.GetPanel<LoadGamePanel>().Close();
        }

        public void Delete()
        {
            // The file is removed only after the player confirms in the dialog. If deletion fails
            // and the file is read-only, the flag is cleared and deletion is retried; any other
            // failure is rethrown. fileName stays set, so a later New in this slot reuses the same
            // name.
            Singleton<UIManager>.Instance.GetPanel<DialogBoxPanel>().Show("DeleteSave", "DeleteSaveTxt", "Yes", () =>
            {
                string path = Path.Combine(Singleton<FileManager>.Instance.GetSaveFolder(), fileName);
                try
                {
                    File.Delete(Path.Combine(Singleton<FileManager>.Instance.GetSaveFolder(), fileName));
                }
                catch
                {
                    FileAttributes attr = File.GetAttributes(path);
                    if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        //去除只读属性
                        attr = attr & ~FileAttributes.ReadOnly;
                        //修改文件属性
                        File.SetAttributes(path, attr);
                        File.Delete(path);
                    }
                    else
                    {
                        throw;
                    }
                }
                empty.SetActive(true);
            }, "No");
        }
    }
}
