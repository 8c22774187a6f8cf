using UnityEngine;
namespace Valvara
{
    /// <summary>
    /// 教学提示的配置
    /// </summary>
    public class HintConfig : Config
    {

        /// <summary>
        /// 辅助按特效
        /// </summary>
        public string iconPath2;

        /// <summary>
        /// Plain text, not passed through StringList like Name and Des.
        /// </summary>
        public string txt;


    }
}
