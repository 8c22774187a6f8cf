using UnityEngine;

using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 生物的配置
    /// </summary>
    public class AnimalConfig : ModelConfig
    {
        /// <summary>
        /// 颜色质量
        /// </summary>
        public int quality;
        /// <summary>
        /// 生物的能力（探索消耗，建设效率）
        /// </summary>
        public int power;
        /// <summary>
        /// 拿起工作道具的能力
        /// </summary>
        public int work;
        /// <summary>
        /// 生物的等级
        /// </summary>
        public int level;
        /// <summary>
        /// 生物的类型
        /// </summary>
        public string type;
        /// <summary>
        /// 投送的地图
        /// </summary>
        public string[] map;
        /// <summary>
        /// 塔防持续时间
        /// </summary>
        public int tower_time;
        /// <summary>
        /// 塔防食物消耗
        /// </summary>
        public int tower_food;
        /// <summary>
        /// 容量
        /// </summary>
        public int bag;
        /// <summary>
        /// 评分
        /// </summary>
        public int point;
        /// <summary>
        /// 能与之结合的生物
        /// </summary>
        public string combine;
        /// <summary>
        /// 派遣奖励
        /// </summary>
        public IDCount[] mapReward;
        /// <summary>
        /// 这个动物以前没有收集到
        /// </summary>
        public bool newItem;
        /// <summary>
        /// 图鉴的分类
        /// </summary>
        public string handbookGroup;
        /// <summary>
        /// 给与的力量
        /// </summary>
        public int givePower;
    }
}
