using System.Linq;
using Valvara.UI;

namespace Valvara.Manager
{
	/// <summary>
	/// 自动收集管理器
	/// </summary>
	public class AutoCollectionManager : Singleton<AutoCollectionManager>
	{
		/// <summary>
		/// 选中自动收集的物品
		/// </summary>
		public ActorConfig config;

		/// <summary>
		/// 是否在自动收集
		/// </summary>
		public bool work;

		/// <summary>
		/// 放不下产物时停止
		/// </summary>
		public void Stop(){
			work = false;
		}

		/// <summary>
		/// 地图上已没有这种物品时取消选择
		/// </summary>
		public void Update(float deltaTime){
			if (config != null && !TransientSingleton<ActorManager>.CurrentInstance.Actors.Any(x => x.config == config && !x.NeedSun)) {
				config = null;
				work = false;
				Singleton<UIManager>.Instance.GetPanel<GamePanel>().autoCollection.Refresh();
			}
		}
	}
}
