namespace AstarClass
{
    /// <summary>
    /// 格子状态
    /// </summary>
    public enum NodeState
    {
        /// <summary>
        /// Values are numbered from 0 in declaration order, so reordering renumbers them.
        /// </summary>
        Normal,     // 已解锁，可放置
        Lock,       // 解锁区域内（云雾下），未解锁
        Mask,       // 阴影，需阳光解锁其上的物品
        DirMask,    // 新手引导时变暗
        Occupied,   // 阻挡/仅行走/无地面，不可放置
    }
}
