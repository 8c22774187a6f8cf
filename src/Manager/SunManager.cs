/*
 * Splits a reward value into flying sun labels aimed at actors found near a position. It updates
 * the labels each frame and drops them once they flag themselves destroyed.
 */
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
			List<SunLabel> newSuns = new List<SunLabel> ();
			if (value > 1 && suns.Count < 100) {
				// Values above 1 split into up to four labels while fewer than 100 are live. For
				// example, 10 gives count 4 and share 2, so there are three labels of 2 and a last
				// one holding the remaining 4.
				int count = Mathf.Min(value,4);
				int share = value / (count);
				for (int i = 0; i < count-1; i++) {
					SunLabel item = new SunLabel (share);
					value -= share;
					newSuns.Add (item);
				}
				newSuns.Add (new SunLabel (value));
			} else {
				newSuns.Add (new SunLabel (value));
			}

			List<Actor> actors = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.astarPath.FindLockActorList (pos, newSuns.Count);
			// With no actor found, the whole total is shown as one HUD label at pos instead.
			if (actors.Count == 0) {
				PropHUDLabel label = Singleton<UIManager>.Instance.GetPanel<HUDPanel>().GetHUDLabel<PropHUDLabel>();
				label.Show (pos);
				label.value = total;
			} else {
				suns.AddRange (newSuns);
				// Labels are dealt to the actors round-robin, each starting from a small random
				// offset around pos.
				while (newSuns.Count > 0) {
					for (int i = 0; i < actors.Count; i++) {
						newSuns[0].SetTarget(pos+(Vector3)Random.insideUnitCircle*0.1f, actors[i].GetPos,actors[i]);
						newSuns.RemoveAt(0);
						if (newSuns.Count == 0) break;
					}
				}
			}
		}

		public void Update(float deltaTime){
			// Destroyed labels are removed before updating, and i steps back so the entry that
			// shifts into place is not skipped.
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
