/*
 * Creates the save and settings folders under the persistent data path and writes or reads save
 * games as XML. SaveGame opens a document with BeginSave and lets game systems add elements
 * through GetNode and Scribe. EndSave then writes it to a temporary file, which replaces the
 * target. Loading wraps the same GetNode calls in BeginLoad and EndLoad. Between each Begin and
 * End call, mDocument and mPath hold the single open document.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Valvara.UI;

namespace Valvara.Manager
{
	public class FileManager:Singleton<FileManager>
	{
		readonly String settingFolder="Settings";
		readonly String saveFolder="Saves";
		readonly String extraStringsFolder="Strings";
		
		String settingFolderPath;
		String saveFolderPath;
		String extraStringsPath;
		
		XmlDocument mDocument;
		
		/// <summary>
		/// Also fills settingFolderPath and saveFolderPath. GetSavePath, LoadAll and the slot paths
		/// read those fields directly, so this or GetSaveFolder must run first.
		/// </summary>
		public void Init()
		{
			if (!Directory.Exists(GetSettingFolder()))
			{
				Directory.CreateDirectory(GetSettingFolder());
			}
			
			if (!Directory.Exists(GetSaveFolder()))
			{
				Directory.CreateDirectory(GetSaveFolder());
			}
		}
		
		String GetFilesFolder()
		{
			return Application.persistentDataPath+"/Save";
		}
		
		/// <summary>
		/// Combines the path once and returns the cached string on later calls; the other two
		/// folder getters work the same way.
		/// </summary>
		public String GetSettingFolder()
		{
			if (string.IsNullOrEmpty(settingFolderPath))
			{
				settingFolderPath=Path.Combine(GetFilesFolder(), settingFolder);
			}
			
			return settingFolderPath;
		}
		
		public String GetSaveFolder()
		{
			if (string.IsNullOrEmpty(saveFolderPath))
			{
				saveFolderPath=Path.Combine(GetFilesFolder(), saveFolder);
			}
			
			return saveFolderPath;
		}
		
		public String GetExtraStringsFolder()
		{
			if (string.IsNullOrEmpty(extraStringsPath))
			{
				extraStringsPath=Path.Combine(GetFilesFolder(), extraStringsFolder);
			}
			
			return extraStringsPath;
		}
		
		/// <summary>
		/// Joins the cached save folder with the public cachePath field.
		/// </summary>
		public String GetSavePath()
		{
			return saveFolderPath + "/" + cachePath;
		}
		
		public String GetQuicksavePath()
		{
			return GetPrestsavePath("quick");
		}
		
		/// <summary>
		/// Chooses which of prefix1.sav to prefix3.sav to write next: the first that does not
		/// exist, otherwise the one with the oldest last-write time. For example, with quick1
		/// written at 10:00, quick2 at 09:00 and quick3 at 11:00, quick2 is returned.
		/// </summary>
		public String GetPrestsavePath(string prefix)
		{
			string oldestPath;
			string path;
			System.DateTime oldestTime;
			oldestPath = GetPresetsavePath(prefix, 1);
			if (!File.Exists(oldestPath))
			{
				return oldestPath;
			}
			else
			{
				oldestTime=File.GetLastWriteTime(oldestPath);
				
				for (int i=2; i<=3; i++)
				{
					path = GetPresetsavePath(prefix, i);
					
					if (!File.Exists(path))
					{
						return path;
					}
					
					var time=File.GetLastWriteTime(path);
					
					
					// The comparison is strict, so on equal times the lower slot number is kept.
					if (time<oldestTime)
					{
						oldestTime = time;
						oldestPath = path;
					}
				}
				
				return oldestPath;
			}
		}
		
		string GetPresetsavePath (string prefix, int index)
		{
			return saveFolderPath+"/"+prefix+index+".sav";
		}
		
		/// <summary>
		/// The target is replaced only after EndSave has written path.tmp completely, so an
		/// exception during serialization leaves the previous file untouched.
		/// </summary>
		public void SaveGame(String path)
		{
			String tmpPath=path+".tmp";
			Debug.Log(tmpPath);
			
			// GetNode creates elements only in this mode, so it must be set before BeginSave and
			// the serializers.
			Scribe.mode=LoadSaveMode.Save;
			
			var rootElement=BeginSave(tmpPath, "save-game");
			if (Scribe.mode==LoadSaveMode.Save)
			{
				Scribe.SerializeInt(rootElement, "headIndex", ref TransientSingleton<GameDataManager>.CurrentInstance.headIndex, 0);
				var systemTime=SystemTime();
				Scribe.SerializeString(rootElement, "systemTime", ref systemTime);
				var systemTime2=SystemClockTime();
				Scribe.SerializeString(rootElement, "systemTime2", ref systemTime2);
				int TreeLV=TransientSingleton<BuildingManager>.CurrentInstance.TreeLV;
				Scribe.SerializeInt(rootElement, "level", ref TreeLV, 0);
				int Point=TransientSingleton<AnimalManager>.CurrentInstance.Point;
				Scribe.SerializeInt(rootElement, "point", ref Point, 0);
				var GameTime=TransientSingleton<TimeManager>.CurrentInstance.ToDateString();
				Scribe.SerializeString(rootElement, "gameTime", ref GameTime);
			}
			
			((GameStateGame)Singleton<GameManager>.Instance.GetGameState()).Serialize(rootElement);
			
			EndSave();
			
			Debug.Log(path);
			
			try
			{
			// Clears the target so the move below has a free name; File.Move does not overwrite an
			// existing file.
			File.Delete(path);
			}
			catch
			{
				// If the delete fails on a read-only file, the flag is cleared and the delete
				// retried; any other failure is rethrown and the .tmp file is left behind.
				var fileAttributes=File.GetAttributes(path);
				if ((fileAttributes&FileAttributes.ReadOnly)==FileAttributes.ReadOnly)
				{
					fileAttributes=fileAttributes & ~FileAttributes.ReadOnly;
					File.SetAttributes(path, fileAttributes);
					File.Delete(path);
				}
				else
				{
					throw;
				}
			}
			File.Move(tmpPath, path);
		}
		
		/// <summary>
		/// Month text comes from the key "month" plus the month number, for example "month3". The
		/// day is padded to two digits (5 becomes "05") and the year to four.
		/// </summary>
		private string SystemTime ()
		{
			int year = System.DateTime.Now.Year;
			int month = System.DateTime.Now.Month;
			int day = System.DateTime.Now.Day;
			
			
			return string.Format("{0}-{1:D2}-{2:D4}", StringList.Get("month" + month), day, year);
		}

		private string SystemClockTime ()
		{
			int Hour = System.DateTime.Now.Hour;
			int Minute = System.DateTime.Now.Minute;
			return string.Format("{0:D2}:{1:D2}", Hour, Minute);
		}
		
		
		
		/// <summary>
		/// If a document is still open, it is replaced after a warning; path is kept for EndSave.
		/// </summary>
		public XmlElement BeginSave(String path, String rootNodeName)
		{
			Debug.Log("Serializing: "+path);
			
			if (mDocument!=null)
			{
				Debug.LogWarning("XmlDocument is not null");
			}
			
			mDocument=new XmlDocument();
			mPath=path;
			
			var documentElement=mDocument.CreateElement(rootNodeName);
			mDocument.AppendChild(documentElement);
			documentElement.SetAttribute("version", "0");
			
			return documentElement;
		}
		
		/// <summary>
		/// In load mode, returns the existing child named name, or null if there is none. Otherwise
		/// it creates that child, adds a type attribute when typeName is given, and appends it.
		/// </summary>
		public XmlElement GetNode(XmlElement parentNode, String name, String typeName=null)
		{
			if (Scribe.mode==LoadSaveMode.Load)
			{
				return parentNode.SelectSingleNode(name) as XmlElement;
			}
			else
			{
				XmlElement element=mDocument.CreateElement(name);
				if (typeName!=null)
				{
					element.SetAttribute("type", typeName);
				}
				
				parentNode.AppendChild(element);
				return element;
			}
		}
		
		public void EndSave()
		{
			mDocument.Save(mPath);
			mDocument=null;
			mPath=null;
		}

		public string cachePath;
		
		/// <summary>
		/// Because LoadAll sorts newest first, this returns the newest save whose IsValid is true,
		/// or null.
		/// </summary>
		public SaveData GetCurrentSave()
		{
			var list=LoadAll();
			if (list.Count>0)
			{
				var Count=list.Count;
				for (int i=0; i<Count; i++)
				{
					if (list[i].IsValid)
					{
						return list[i];
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// EndsWith(".sav") leaves out the .sav.tmp files that SaveGame writes. A missing folder
		/// gives an empty list.
		/// </summary>
		public List<SaveData> LoadAll()
		{
			var list=new List<SaveData>();
			if (Directory.Exists(saveFolderPath))
			{
				foreach(String filePath in Directory.GetFiles(saveFolderPath))
				{
					if (filePath.EndsWith(".sav"))
					{
						System.DateTime time=File.GetLastWriteTime(filePath);
						
						list.Add(new SaveData(filePath, time));
					}
				}
			}
			
			list=list.OrderByDescending(x=>x.GetDate()).ToList();
			
			return list;
		}

		/// <summary>
		/// If path is not on disk, this falls back to a Resources text asset named by path with
		/// ".xml" removed, and returns null if that is absent too. XmlResolver is set to null so
		/// external entities are not resolved.
		/// </summary>
		public XmlNode BeginLoad(string path)
		{
			if (File.Exists(path))
			{
				mPath=path;
				mDocument=new XmlDocument();
				mDocument.XmlResolver=null;
				mDocument.Load(path);
				
				return mDocument.DocumentElement;
			}
			else
			{
				//从Resources中加载,主要用来加载制作的测试数据
				var textAsset=Resources.Load(path.Replace(".xml", string.Empty)) as TextAsset;
				if (textAsset!=null)
				{
					mPath=path;
					mDocument=new XmlDocument();
					mDocument.XmlResolver=null;
					mDocument.LoadXml(textAsset.text);
					return mDocument.DocumentElement;
				}
				else
				{
					return null;
				}
			}
		}
		
		public void EndLoad()
		{
			mPath=null;
			mDocument=null;
		}
		
		public string mPath;
	}
}
