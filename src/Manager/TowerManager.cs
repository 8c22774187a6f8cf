/*
 * Runs the tower's animal expedition. StartTower stores the animal's config and its tower_time,
 * and TickMin counts that down. At zero it rolls a map id by the weights in the config's map
 * entries and hands it to ExploringlyManager. Update shows the countdown label and switches the
 * tower animation between idle and busy.
 */
using System;
using Valvara.Util;
using Valvara.UI3D;
using UnityEngine;
using System.Xml;

namespace Valvara.Manager
{
	public class TowerManager:TransientSingleton<TowerManager>
	{
		public AnimalConfig animal;
		public int time;

		TowerHUDLabel3D towerHUDLabel;

		private XmlElement rootData;

		public void StartTower(Animal animal){
			this.animal=animal.GetConfig<AnimalConfig>();
			time=animal.GetConfig<AnimalConfig>().tower_time;
		}

		public void Update(float deltaTime){
			StaticBuilding building=BuildingManager.CurrentInstance.Find("tower");
			if(building!=null&&building.level>0){
				// The label component is found once on the model's HUDLabel child and then cached.
				if(towerHUDLabel==null)towerHUDLabel=building.model.transform.Find("HUDLabel").GetComponent<TowerHUDLabel3D>();
				if(building.model.activeInHierarchy){
					if(animal==null){
						if(towerHUDLabel!=null)towerHUDLabel.gameObject.SetActive(false);
						building.model.transform.Find("Model").GetChild(0).GetComponent<Animator>().Play(building.GetConfig<StaticBuildingConfig>().id+"_idle");
					}
					else
					{
						if(towerHUDLabel!=null){
							towerHUDLabel.gameObject.SetActive(true);
							towerHUDLabel.Show(time,animal.tower_time);
						}
						building.model.transform.Find("Model").GetChild(0).GetComponent<Animator>().Play(building.GetConfig<StaticBuildingConfig>().id);
					}
				}
			}
		}

		public void TickMin(){
			// With no animal the counter is held at 0.
			if(animal==null){
				time=0;
				return;
			}
			if(time>0){
				time--;
			}
			else
			{
				string mapId="";
				int roll=UnityEngine.Random.Range(0,100);
				// Each map entry is id:weight, and a roll of 0 to 99 walks the weights. With a:30
				// and b:70, a roll of 45 drops to 15 at b and picks b. If the weights sum below
				// the roll, mapId stays empty.
				for(int i=0;i<animal.map.Length;i++){
					string[] entry=animal.map[i].Split(":".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
					if(roll<int.Parse(entry[1])){
						mapId=entry[0];
						break;
					}
					roll-=int.Parse(entry[1]);
				}
				ExploringlyManager.CurrentInstance.AddMap(mapId);
				animal=null;
			}
		}

		public void Serialize(XmlElement rootData){
			this.rootData=rootData;
			// Errors while reading the animal config are swallowed, so time is still read.
			try{
			Scribe.SerializeConfig<AnimalConfig>(rootData, ref animal);
			}catch{

			}
			Scribe.SerializeInt(rootData,"time",ref time,0);
		}

		public void CrossReference(){
		}
	}

}
