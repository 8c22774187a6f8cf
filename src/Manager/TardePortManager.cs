/*
 * Runs the trading ports: three TardePort slots that move through states as a trade is set, sent
 * and returned, plus a friendship level and exp track read from DefDatabase<TradeFriendConfig>.
 * SetTarget rolls four needs and four weighted rewards from a TradeConfig. Once all four completes
 * flags are set, Seed starts the ship animation and a countdown that TickMin lowers each game
 * minute until the port reaches Reward. Reward spawns the reward bubbles and passes the config's
 * friend value to AddExp. Init must run before NewGame or Serialize, which use the ports array.
 */
using Valvara;
using System;
using System.Xml;
using UnityEngine;
using System.Linq;

using Valvara.Util;
using Valvara.UI;

namespace Valvara.Manager
{	
	public class TardePort{
		public int index;
		public TradeConfig config;
		public TardePortState state;
		public IDCount[] needs;
		public IDCount[] rewards;
		public bool[] completes;
		public int time;
		public TardePort(int index)
		{
			this.index = index;
		}
		public void SetTarget(TradeConfig config){
			this.config = config;
			this.needs = new IDCount[4];
			for (int i = 0; i < 4; i++) {
				needs [i] = ListUtil.RandomElement<IDCount> (config.need);
			}
			int total = config.reward.Sum (x => x.count);
			rewards = new IDCount[4];
			for (int i = 0; i < 4; i++) {
				// Weighted pick where each entry's count is its weight. With counts 3 and 1 the
				// total is 4: a roll of 0 to 2 picks the first entry, while 3 drops to 0 after
				// subtracting 3 and picks the second. The amount comes from range.
				int rand = UnityEngine.Random.Range (0, total);
				foreach (var item in config.reward) {
					if (rand < item.count) {
						rewards [i] = new IDCount (item.id, item.range.Value);
						break;
					}
					rand -= item.count;
				}	
			}
			this.completes = new bool[4];
		}

		public bool Seed(){
			// Returns false and leaves the state unchanged unless every need is marked complete.
			foreach (var item in completes) {
				if (!item)
					return false;
			}
			state = TardePortState.Seed;
			BuildingManager.CurrentInstance.Find ("port").model.GetComponent<ThingCom_Building_Port> ().animators[index].Play ("port_ship");
			Singleton<AudioManager>.Instance.Play (Singleton<MusicManager>.Instance.GetSound ("shipgo"), null);
			time = config.time;
			return true;
		}
		public void TickMin(){
			if (state == TardePortState.Seed) {
				time--;
				// time reaches 0 after config.time ticks and the port switches to Reward. The
				// ship-back animation plays only on that switch.
				if (time == 0) {
					state = TardePortState.Reward;
					BuildingManager.CurrentInstance.Find ("port").model.GetComponent<ThingCom_Building_Port> ().animators[index].Play ("portship_back");
				}
			}
		}


		public void Reward(){
			Singleton<AudioManager>.Instance.Play (Singleton<MusicManager>.Instance.GetSound ("idle"), null);
			state = TardePortState.Unlock;
			foreach (var item in rewards) {
				for (int i = 0; i < item.count; i++) {
					BubbleManager.CurrentInstance.Creat(DefDatabase<ActorConfig>.GetNamed (item.id));
				}
			}
			TardePortManager.CurrentInstance.AddExp (config.friend);
			// Clearing config leaves the port without a trade until SetTarget runs again.
			config = null;

		}

		public void Serialize(XmlElement rootNode){
			Scribe.SerializeConfig<TradeConfig>(rootNode, ref config);
			Scribe.SerializeEnum<TardePortState> (rootNode, "state", ref state);
			Scribe.SerializeIdCountArray (rootNode, "needs", ref this.needs);
			Scribe.SerializeIdCountArray (rootNode, "rewards", ref this.rewards);
			Scribe.SerializeArray<bool> (rootNode, "completes", ref this.completes);
			Scribe.SerializeInt (rootNode, "time", ref time, 0);
		}
	}

	public class TardePortManager:TransientSingleton<TardePortManager>
	{
		public int lv;
		public int exp;

		public bool[] rewards;

		public TardePort[] tardePorts;
		public bool HaveReward{ 
			get {
				// Checks indexes 1 up to below lv, capped at the array length, for unclaimed
				// rewards. At lv 3, indexes 1 and 2 are checked.
				for (int i = 1; i < Mathf.Min (lv, rewards.Length); i++) {
					if (!rewards [i])
						return true;
				}
				return false;
			}
		}
		public void Init(){
			this.tardePorts = new TardePort[3];
			for (int i = 0; i < 3; i++) {
				tardePorts [i] = new TardePort (i);
			}
		}

		public void NewGame(){
			this.lv = 1;
			this.rewards=new bool[DefDatabase<TradeFriendConfig>.AllDefs.Count];
			tardePorts [0].state = TardePortState.Unlock;
		}

		public void Update(float deltaTime){
			// Each press of T adds 10 exp.
			if (Input.GetKeyDown (KeyCode.T)) {
				AddExp (10);
			}
		}

		public void TickMin(){
			for (int i = 0; i < 3; i++) {
				tardePorts [i].TickMin ();
			}
		}
			
		public void AddExp(int exp){
			this.exp += exp;

			// AllDefs[lv-1].exp is the current level's threshold. Below the top level the excess
			// carries over and lv rises by one, so with threshold 50, exp 45 plus 10 gives the
			// next level with 5 left. At the top level exp is clamped to the threshold. At most
			// one level is gained per call.
			if (this.exp >= DefDatabase<TradeFriendConfig>.AllDefs [lv - 1].exp) {
				if (lv < DefDatabase<TradeFriendConfig>.AllDefs.Count) {
					this.exp -= DefDatabase<TradeFriendConfig>.AllDefs [lv - 1].exp;
					lv++;
				} else {
					this.exp = DefDatabase<TradeFriendConfig>.AllDefs [lv - 1].exp;
				}
			}
		}

		/// <summary>
		/// At the threshold and below the top level, this grants the current level's food, ore and
		/// wood rewards, resets exp to 0 and raises lv. Other reward ids are ignored.
		/// </summary>
		public bool LevelUp(){
			if ( exp >= DefDatabase<TradeFriendConfig>.AllDefs [lv - 1].exp&&lv<DefDatabase<TradeFriendConfig>.AllDefs.Count) {
				exp = 0;
				foreach (var item in DefDatabase<TradeFriendConfig>.AllDefs[lv-1].reward) {
					switch (item.id) {
					case "food":
						TransientSingleton<GameDataManager>.CurrentInstance.AddFood (item.count);
						break;
					case "ore":
						TransientSingleton<GameDataManager>.CurrentInstance.AddStone (item.count);
						break;
					case "wood":
						TransientSingleton<GameDataManager>.CurrentInstance.AddWood (item.count);
						break;
					default:
						break;
					}
				}
				lv+=1;
				Debug.Log (lv);
				return true;
			}
			return false;
		}

		public bool WasReward(int index){
			return rewards [index];
		}

		/// <summary>
		/// Marks the friendship reward at index as claimed and spawns each of its items as bubbles,
		/// looking ids up through TabelManager.
		/// </summary>
		public void Reward(int index){
			rewards [index] = true;
			Vector3 pos = BuildingManager.CurrentInstance.Find ("port").GetPos;
			foreach (IDCount item in DefDatabase<TradeFriendConfig>.AllDefs[index].reward) {
				for (int i = 0; i < item.count; i++) {
					BubbleManager.CurrentInstance.Creat (Singleton<TabelManager>.Instance.GetConfig (item.id));
				}
			}
		}

		public void Serialize(XmlElement rootNode){
			Scribe.SerializeInt (rootNode, "lv", ref lv, 0);
			Scribe.SerializeInt (rootNode, "exp", ref exp, 0);
			Scribe.SerializeArray<bool> (rootNode, "rewards", ref rewards);

			XmlElement port = Singleton<FileManager>.Instance.GetNode (rootNode, "TardePort");
			if (Scribe.mode == LoadSaveMode.Load) {
				// On load, ports are rebuilt in child order, so saved nodes map to indexes 0, 1,
				// 2. On save they are written in array order.
				for (int i = 0; i < port.ChildNodes.Count; i++) {
					tardePorts [i] = new TardePort (i);
					tardePorts [i].Serialize (port.ChildNodes [i] as XmlElement);
				}
			} else {
				foreach (TardePort tport in tardePorts) {
					tport.Serialize (Singleton<FileManager>.Instance.GetNode (port, "ChildPort"));
				}
			}
		}

		public void Unlock(int unlock){
			// Opens the first unlock ports that are still Locked and leaves ports in any other
			// state as they are.
			for (int i = 0; i < unlock; i++) {
				if (tardePorts [i].state == TardePortState.Locked) {
					tardePorts [i].state = TardePortState.Unlock;
				}
			}
		}

	}

}
