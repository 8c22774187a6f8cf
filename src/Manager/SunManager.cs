using Valvara;
using Valvara.UI;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Valvara.Manager
{
	public class SunManager:Singleton<SunManager>
	{	
		List<SunLabel> suns = new List<SunLabel> ();


		public void CreatSun(Vector3 pos,int value){
			int total = value;
			List<SunLabel> temp = new List<SunLabel> ();
			if (value > 1 && suns.Count < 100) {
				int num = Mathf.Min(value,4);
				int a = value / (num);
				for (int i = 0; i < num-1; i++) {
					SunLabel item = new SunLabel (a);
					value -= a;
					temp.Add (item);
				}
				SunLabel item2 = new SunLabel (value);
				temp.Add (item2);
			} else {
				SunLabel item2 = new SunLabel (value);
				temp.Add (item2);
			}

			List<Actor> actors = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.FindLockActorList (pos, temp.Count);
			if (actors.Count == 0) {
				PropHUDLabel label = Singleton<UIManager>.Instance.GetPanel<HUDPanel>().GetHUDLabel<PropHUDLabel>();
				label.Show (pos);
				label.value = total;
			} else {
				suns.AddRange (temp);
				while (temp.Count > 0) {
					for (int i = 0; i < actors.Count; i++) {
						temp[0].SetTarget(pos+(Vector3)Random.insideUnitCircle*0.1f, actors[i].GetPos,actors[i]);
						temp.RemoveAt(0);
						if (temp.Count == 0) break;
					}
				}
			}
		}

		public void Update(float deltaTime){
			for (int i = 0; i < suns.Count; i++) {
				if (suns [i].destory) {
					suns.RemoveAt (i);
					i--;
				}
			}
			for (int i = 0; i < suns.Count; i++) {
				suns [i].Update (deltaTime);
			}
		}

	}
}
