/*
 * Holds the player's resource counts, their caps and a few counters and flags, and passes them to
 * Scribe for saving. Food, wood and stone caps start at 200 and rise with actors that add a limit.
 * The Add methods clamp to those caps and play the matching effect on the game panel.
 */
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using UnityEngine;
using Valvara.UI;
using Valvara.Util;
namespace Valvara.Manager
{
	public class GameDataManager:TransientSingleton<GameDataManager>
	{
		public bool flyToggle;

		/// <summary>
		/// Each resource starts at 100.
		/// </summary>
		public void Init()
		{
			food=100;
			wood=100;
			stone=100;
			diamond=100;
		}

		public void NewGame()
		{
			flyToggle=true;
		}

		#region GetData and SetData

		public void SetFlyToggle(bool value)
		{
			flyToggle=value;
		}
		
		#region 三种用于购买的货币 和 食物最大值

		//常量配置
		public readonly int foodMax=200;
		public readonly int woodMax=200;
		public readonly int stoneMax=200;
		
		//当前值
		public int food;
		public int wood;
		public int stone;
		public int diamond;

		public int headIndex;

        public Dictionary<string, int> buyBuildingCount=new Dictionary<string, int>();

		public int drawCount = 0;

		/// <summary>
		/// Recomputed on every read: the base cap plus the add_limit count of each actor with
		/// NeedSun false whose add_limit id is "food". For example, two such actors adding 50 each
		/// give 300; WoodMax and StoneMax follow the same rule.
		/// </summary>
		public int FoodMax
		{
			get
			{
				var max = foodMax;

				var added=TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => !x.NeedSun && (x.GetConfig<ActorConfig>().add_limit != null) && (x.GetConfig<ActorConfig>().add_limit.id.Equals("food")==true))
    			    .Select(x => x.GetConfig<ActorConfig>().add_limit.count).Sum();
				max+=added;
				
				return max;
			}
		}

		public int WoodMax
		{
			get
			{
				var max=woodMax;
				var added=TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => !x.NeedSun && (x.GetConfig<ActorConfig>().add_limit != null) && (x.GetConfig<ActorConfig>().add_limit.id.Equals("wood")==true))
    			    .Select(x => x.GetConfig<ActorConfig>().add_limit.count).Sum();
				max+=added;
				
				return max;
			}
		}

		public int StoneMax
		{
			get
			{
				var max=stoneMax;
		var added=TransientSingleton<ActorManager>.CurrentInstance.Actors.Where(x => !x.NeedSun && (x.GetConfig<ActorConfig>().add_limit != null) && (x.GetConfig<ActorConfig>().add_limit.id.Equals("stone")==true))
    			    .Select(x => x.GetConfig<ActorConfig>().add_limit.count).Sum();
				max+=added;		
				return max;
			}
		}

		public bool FoodFull
		{
			get
			{
				return food==FoodMax;
			}
		}
		
		public bool WoodFull
		{
			get
			{
				return wood==WoodMax;
			}
		}
		
		public bool StoneFull
		{
			get
			{
				return stone==StoneMax;
			}
		}

		/// <summary>
		/// Fill ratio, for example 50 food against a cap of 200 gives 0.25.
		/// </summary>
		public float FoodPer
		{
			get
			{
				return (float)food/FoodMax;
			}
		}

		/// <summary>
		/// Only the upper cap is applied here, so a negative amount simply lowers the stock.
		/// </summary>
		public void AddFood(int food)
		{
			this.food+=food;
			this.food=Mathf.Min(this.food, FoodMax);

			Singleton<UIManager>.Instance.GetPanel<GamePanel>().ShowFoodEffect();
		}

		public float WoodPer
		{
			get
			{
				return (float)wood/WoodMax;
			}
		}

		public void AddWood(int wood)
		{
			this.wood+=wood;
			this.wood=Mathf.Min(this.wood, WoodMax);

			Singleton<UIManager>.Instance.GetPanel<GamePanel>().ShowWoodEffect();
		}

		public float StonePer
		{
			get
			{
				return (float)stone/StoneMax;
			}
		}

		public void AddStone(int stone)
		{
			this.stone+=stone;
			this.stone=Mathf.Min(this.stone, StoneMax);

			Singleton<UIManager>.Instance.GetPanel<GamePanel>().ShowStoneEffect();
		}

		/// <summary>
		/// Diamonds have no cap.
		/// </summary>
		public void AddDiamond(int diamond)
		{
			this.diamond+=diamond;

			Singleton<UIManager>.Instance.GetPanel<GamePanel>().ShowDiamondEffect();
		}

		#endregion

		#endregion

		public void Update(float deltaTime)
		{
			
		}

		#region ISerializeInterface

		/// <summary>
		/// Each field is passed by reference to Scribe under a fixed element name; a null root does
		/// nothing.
		/// </summary>
		public void Serialize(XmlElement rootData)
		{
			if (rootData==null)
			{
				return;
			}
			
			Scribe.SerializeInt(rootData, "food", ref food, 0);
			Scribe.SerializeInt(rootData, "wood", ref wood, 0);
			Scribe.SerializeInt(rootData, "stone", ref stone, 0);
			Scribe.SerializeInt(rootData, "diamond", ref diamond, 0);
			Scribe.SerializeInt(rootData, "headIndex", ref headIndex, 0);
			Scribe.SerializeInt(rootData, "drawCount", ref drawCount, 0);
			Scribe.SerializeDictionary<string, int>(rootData, "buyBuildingCount", ref buyBuildingCount);
			Scribe.SerializeBool(rootData, "flyToggle", ref flyToggle);
		}
		
		#endregion
	}
}
