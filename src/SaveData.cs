/*
 * Holds what a save list shows for one save file: its path, a file name taken from that path and a
 * date supplied by the caller. GetDescription builds the display string from these. It only sets
 * mMetadataLoaded and reads nothing from disk, so mBaseName, which is never assigned in this
 * class, appears as empty text.
 */
using System;
using System.IO;
using UnityEngine;

namespace Valvara
{
    public class SaveData
    {
        private string mName;
        private string mBaseName;
        private string mChallengeId;
        private int mPlanetIndex;

        private String mPath;
        private DateTime mDate;
        private Texture2D mScreenshot;
        private bool mValid;
        private bool mMetadataLoaded;
        private bool mScreenshotLoaded;

        public SaveData(String path, DateTime date)
        {
            this.mName = Path.GetFileName(path);
            this.mPath = path;
            this.mDate = date;
            this.mValid = true;
        }
        public bool IsValid
        {
            get
            {
                return this.mValid;
            }
        }

        public String GetPath()
        {
            return this.mPath;
        }
        public String GetDescription()
        {
            if (!this.mMetadataLoaded)
            {
                this.mMetadataLoaded = true;
            }

            // For a path ending in slot1.sav the middle part is slot1. The date part is the day,
            // the month name abbreviated in the current culture, then the 24-hour time without a
            // leading zero on the hour.
            String description = this.mBaseName + " - " + this.mName.Replace(".sav", string.Empty) + " - " + this.mDate.ToString("dd MMM H:mm");
            if (!this.mValid)
            {
                description = description + " (invalid)";
            }
            return description;
        }
        public DateTime GetDate()
        {
            return this.mDate;
        }
    }

}
