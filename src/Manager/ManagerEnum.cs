namespace Valvara.Manager
{
    // 摄像机状态
    public enum CameraState
    {
        Ship,
        Area,   //区域
        Group,//编组
        Planet,
    }

    // 路径状态
    public enum PathState
    {
        Idea,	// 理想
        Wait,	// 等待
        Work,	// 工作
        End,	// 结束
    }

    // 保存/加载 方式
    public enum LoadSaveMode : byte
    {
        /// <summary>
        /// Backed by a byte, so Save is 0 and Load is 1, and members must stay below 256.
        /// </summary>
        Save,   // 保存
        Load,   // 加载
    }

    // 任务状态
    public enum ExploringlyState
    {
        New,    // 可接取
        Accept, // 已接取
        /// <summary>
        /// One value covers both completable and completed, so it alone cannot tell them apart.
        /// </summary>
        Complete, // 可完成,已完成
    }

	// 传送状态
	public enum TardePortState
	{
        Locked,
        Unlock,
        Seed,
        Reward,
	}

    // 图鉴状态
    public enum HandBookState
    {
        New, // 未知
        Unlock,
        Lock,
    }

    // 使用电梯状态
    public enum UseElevatorState
    {
        Idle,       // 未使用
        WaitElevatorExternal, // 正在等电梯（空间站外）（电梯在空间站内时管理者乘员一同搭电梯）
        WaitElevatorInterior,   // 正在等电梯（空间站内）
    }
}
