/*
 * Loads every TextAsset under Resources/Config into DefDatabase<T>, where T is the Valvara type
 * named after the asset. It also keeps a flat list of Config objects for lookup by id. Init runs
 * three passes over all assets (LoadConfig, LoadReferenceConfig, LoadComplete), so every type
 * finishes one stage before any type starts the next.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System;

namespace Valvara.Manager

{
	public class TabelManager:Singleton<TabelManager>
	{
		List<Config> configList = new List<Config>();


		public  void Init ()
		{
			
			configList.Clear ();

			TextAsset[] assets = Resources.LoadAll<TextAsset>("Config");
			foreach(TextAsset asset in assets){
				InvokeStaticMethodOnGenericType (typeof(DefDatabase<>), Type.GetType("Valvara."+asset.name), "LoadConfig", asset);
			}
			foreach(TextAsset asset in assets){
				InvokeStaticMethodOnGenericType (typeof(DefDatabase<>), Type.GetType("Valvara."+asset.name), "LoadReferenceConfig");
			}
			foreach(TextAsset asset in assets){
				InvokeStaticMethodOnGenericType (typeof(DefDatabase<>), Type.GetType("Valvara."+asset.name), "LoadComplete");
			}

		}

		private void InvokeStaticMethodOnGenericType (Type genericBase, Type genericParam, string methodName,object parameter=null)
		{	 
			// Without an argument the method is invoked with no argument array, matching the
			// parameterless LoadReferenceConfig and LoadComplete.
			if(parameter==null)MethodOnGenericType(genericBase, genericParam, methodName).Invoke (null, null);
			else MethodOnGenericType(genericBase, genericParam, methodName).Invoke (null, new object[]{parameter});
		}

		private MethodInfo MethodOnGenericType (Type genericBase, Type genericParam, string methodName)
		{			
			Type genericType = genericBase.MakeGenericType (genericParam);
			// Closes the generic over the asset's type, such as DefDatabase<ShopConfig>, and finds
			// the method even if it is not public. Invoke passes a null target, so it must be
			// static.
			return genericType.GetMethod (methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		}



		public void AddConfig(Config config){
			configList.Add (config);
		}
		public List<Config> GetConfigList(){
			return configList;
		}
		/// <summary>
		/// Linear search that needs both the runtime class name and the id to match. It returns the
		/// first hit, and logs the pair when none matches.
		/// </summary>
		public Config GetConfig(string typeName,string id){
			for (int i = 0; i < configList.Count; i++) {
				if (configList [i].GetType ().Name.Equals (typeName)&&configList[i].id.Equals(id)) {
					return configList [i];
				}
			}
			Debug.Log (typeName+" "+id);
			return null;
		}

		/// <summary>
		/// Matches on id alone, so if types share an id the first config in list order wins.
		/// </summary>
		public Config GetConfig(string id){
			for (int i = 0; i < configList.Count; i++) {
				if (configList [i].id.Equals(id)) {
					return configList [i];
				}
			}
			return null;
		}
	}

}
