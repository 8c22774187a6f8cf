/*
 * Lists up to three save slots from the save folder. Each slot number is parsed from a ".sav" file
 * name into a three-entry array, and one LoadLabel is drawn per slot, with null marking an empty
 * slot. The array is cleared and rebuilt on every Refresh.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class LoadGamePanel : UIPanel
    {
        public Transform grid;

        public override void Show()
        {
            base.Show();
        }

        protected override void Refresh()
        {
            // Creates the folder first because DirectoryInfo.GetFiles throws when the directory is
            // missing.
            if (!Directory.Exists(Singleton<FileManager>.Instance.GetSaveFolder()))
                Directory.CreateDirectory(Singleton<FileManager>.Instance.GetSaveFolder());
            FileInfo[] allFile = new DirectoryInfo(Singleton<FileManager>.Instance.GetSaveFolder()).GetFiles("*.sav");

            // Clears the slots so a save that was removed since the last refresh no longer shows.
            for (int i = 0; i < fileArray.Length; i++)
                fileArray[i] = null;

            // Reads at most three files.
            for (int i = 0; i < Mathf.Min(fileArray.Length, allFile.Length); i++)
            {
                // The slot is the second "_"-separated part of the name before the first dot. For
                // example, "save_2.sav" gives "save_2", then "2", which is slot 2.
                int index = int.Parse(allFile[i].Name.Split(".".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries)[0].
                    Split("_".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries)[1]);
                fileArray[index] = allFile[i].Name;
            }

            // Every existing child is hidden before labels are requested for the three slots.
            for (int i = 0; i < grid.childCount; i++)
                grid.GetChild(i).gameObject.SetActive(false);

            for (int i = 0; i < fileArray.Length; i++)
                Singleton<UIManager>.Instance.GetLabel<LoadLabel>(grid).Show(i, fileArray[i]);

            // Rebuilds the grid's layout right away so the shown labels are positioned in this
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(grid.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Indexed by slot number. It holds the file name, or null when that slot has no save.
        /// </summary>
        private string[] fileArray = new string[3];
    }
}
