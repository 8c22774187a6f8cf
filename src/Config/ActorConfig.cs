using UnityEngine;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// 小人的配置
    /// </summary>
    public class ActorConfig : ModelConfig
    {
        /// <summary>
        /// 等级
        /// </summary>
        public int level;
        /// <summary>
        /// 成熟道具
        /// </summary>
        public IDCount growUp;
        /// <summary>
        /// 分离道具
        /// </summary>
        public IDCount separate;
        /// <summary>
        /// 自动生产道具
        /// </summary>
        public IDCount autoProduction;
        /// <summary>
        /// 自动生产道具的数量
        /// </summary>
        public int autoProduction_num;
        /// <summary>
        /// 生产道具
        /// </summary>
        public IDCount production;
        /// <summary>
        /// 休息时间
        /// </summary>
        public int rest_time;
        /// <summary>
        /// 消耗货币商店道具
        /// </summary>
        public IDCount[] shopMoney;
        /// <summary>
        /// 每个消耗货币商店道具
        /// </summary>
        public IDCount[] shopMoney_per;
        /// <summary>
        /// 每个商店道具的购买上限
        /// </summary>
        public IDCount[] shopLimit;
        /// <summary>
        /// 避免价格重复时的微调系数
        /// </summary>
        public IDCount[] price_per;
        /// <summary>
        /// 使用道具
        /// </summary>
        public IDRange useProduction;
        /// <summary>
        /// 使用道具的数量
        /// </summary>
        public int useProduction_num;
        /// <summary>
        /// 生产道具数量
        /// </summary>
        public int production_num;
        /// <summary>
        /// 对道具锁定
        /// </summary>
        public bool lockItem;
        /// <summary>
        /// 自动保存道具
        /// </summary>
        public bool saveItem;
        /// <summary>
        /// 图鉴
        /// </summary>
        public string handbook;
        /// <summary>
        /// 收集类型
        /// </summary>
        public string collectType;
        /// <summary>
        /// 盒子随机值
        /// </summary>
        public int boxRandom;
        /// <summary>
        /// 道具1
        /// </summary>
        public string[] boxItem1;
        /// <summary>
        /// 道具2
        /// </summary>
        public string[] boxItem2;
        /// <summary>
        /// 道具3
        /// </summary>
        public IDRange boxSpecial;
        /// <summary>
        /// 质量
        /// </summary>
        public int quality;
        /// <summary>
        /// 随机质量
        /// </summary>
        public IDRange[] randomQuality;
        /// <summary>
        /// 重组生产道具
        /// </summary>
        public IDRange remixProduction;
        /// <summary>
        /// 增加商店上限
        /// </summary>
        public IDCount add_limit;
        /// <summary>
        /// 地图奖励道具
        /// </summary>
        public string outItem;
        /// <summary>
        /// 地图奖励
        /// </summary>
        public IDCount[] mapReward;
        /// <summary>
        /// 这个道具以前没有收集到
        /// </summary>
        public bool newItem;
        /// <summary>
        /// 图鉴的分类
        /// </summary>
        public string handbookGroup;
        /// <summary>
        /// 使用所花费的时间
        /// </summary>
        public int useTime;
        /// <summary>
        /// 分离数量
        /// </summary>
        public int separate_num;
        /// <summary>
        /// 挂件2
        /// </summary>
        public string iconPath2;
        /// <summary>
        /// 挂件3
        /// </summary>
        public string iconPath3;

        /// <summary>
        /// Config id of the merge result. If it starts with "animal", Combine looks it up as an
        /// AnimalConfig. Otherwise it looks it up as an ActorConfig, and that config's
        /// remixProduction decides the sun produced.
        /// </summary>
        public string combine = "";

        public string type = "";

        /// <summary>
        /// Footprint in grid nodes, passed to FindNearNodeArea when a merge result or leftover
        /// needs a free area. The default is one node.
        /// </summary>
        public Vector2Int size = Vector2Int.one;



    }
}
