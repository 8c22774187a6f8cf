/*
 * Holds the item shop's current offers and rerolls them on a minute timer while a building with id
 * itemshop exists. Serialize writes each Shop under a node named after its runtime type and
 * rebuilds it from that name on load.
 */
using Valvara;
using System;
using System.Collections.Generic;
using System.Xml;
using Valvara.Util;

namespace Valvara.Manager
{


	public class ShopManager:TransientSingleton<ShopManager>
	{
		public readonly int refreshTime=120;
		public int time = 120;

		public List<Shop> shopList=new List<Shop>();
		public void Init(){
			if(BuildingManager.CurrentInstance.Find("itemshop")!=null)Refresh();
		}

		public void Update(float deltaTime){

		}

		public void TickMin(){
			if(BuildingManager.CurrentInstance.Find("itemshop")!=null){
				// time starts at 120, so the first tick refreshes at once. After that a refresh
				// comes every 121 ticks, because the tick that brings time to 120 does not
				// refresh.
				if(time<refreshTime)time++;
				else{
					time=0;
					Refresh();
				}
			}
		}
		public void Refresh(){
			shopList.Clear();
			StaticBuilding itemshop=BuildingManager.CurrentInstance.Find("itemshop");
			if(itemshop.level>0){
				// The config id is the prefix plus the level digits, so level 2 reads
				// shopitem_1002.
				ShopConfig config=DefDatabase<ShopConfig>.GetNamed("shopitem_100"+itemshop.level.ToString());
				// config.unlock sets how many offers are made. Each takes an item from config.item
				// and a count from config.number.
				for(int i=0;i<config.unlock;i++){
					shopList.Add(new Shop(ListUtil.RandomElement<string>(config.item),config.number.Value));
				}
			}
		}

		public void Serialize(XmlElement rootNode){
			Scribe.SerializeInt (rootNode, "time", ref time, 0);

			XmlElement shopListNode = Singleton<FileManager>.Instance.GetNode(rootNode, "ShopList");
			if (Scribe.mode == LoadSaveMode.Load) {
				foreach (XmlNode node in shopListNode.ChildNodes) {
					Shop shop=Activator.CreateInstance (Type.GetType ("Valvara.Manager." + node.Name)) as Shop;
					shopList.Add (shop);
					shop.Serialize (node as XmlElement);
				}
			} else {
				foreach (Shop shop in shopList) {
					shop.Serialize (Singleton<FileManager>.Instance.GetNode (shopListNode, shop.GetType ().Name));
				}
			}
		}

	}
}
