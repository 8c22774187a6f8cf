
namespace Valvara
{
    /// <summary>
    /// 地图册层级的配置
    /// </summary>
    /// 
    public class MuseumConfig : Config
    {
        /// <summary>
        /// 层级
        /// </summary>
        public int floor;
        /// <summary>
        /// 捐献的道具
        /// </summary>
        public string[] donate;
        /// <summary>
        /// 地图册的独立icon
        /// </summary>
        public string iconPath2;
        /// <summary>
        /// 地图册的文本提示
        /// </summary>
        public string txt;
        
    }
}
