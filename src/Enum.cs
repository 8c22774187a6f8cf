namespace Valvara
{
    // 动作，对应默认按键映射
    public enum ActionType
    {
        /// <summary>
        /// Values are implicit, so inserting or reordering a member shifts the number of every
        /// later member.
        /// </summary>
        CameraMoveForward,	// 向前
        CameraMoveBack,		// 向后
        CameraMoveLeft,		// 向左
        CameraMoveRight,	// 向右

        RotateLeft,		//向左旋转
        RotateRight,	//向右旋转
        GameMenu,		//显示/隐藏: 游戏菜单
        ToggleShowTops,	//显示/隐藏: 其它面板和窗口
        Pause,			//暂停
        GameSpeedFaster,//时间速度控制：加速
        GameSpeedSlower,//时间速度控制：减速

        MenuBuildExterior,			//打开/关闭：建造菜单
        MenuBuildInterior,			//打开/关闭：内部建造菜单
        PanelHelp,					//打开/关闭：帮助
        PanelStats,					//打开/关闭：统计
        PanelCharts,				//打开/关闭：图表
        PanelGrids,					//打开/关闭：产线
        PanelLandingPermissions,	//打开/关闭：权限
        PanelSecurityControls,		//打开/关闭：安防
        PanelManufacturingLimits,	//打开/关闭：设置
        PanelTechs,				    //打开/关闭：研究
        PanelMilestones,			//打开/关闭：成就
        NoAlert,//无报警
        YellowAlert,//黄色报警
        RedAlert,//红色报警
        OneSpeed,//1倍速
        TwoSpeed,//2倍速

        Comment,	//摘录
        Novel,		//卡面
        GoOut,		//出发
        Card,		//选牌
        Role,		//角色装扮
        Mail,		//邮件
        QuickState,	//状态
        Space,	//空格
        Tab,//tab键
        Alpha5,//数字键5
        Alpha4,//数字键4
        Alpha3,//数字键3
        Alpha2,//数字键2
        Alpha1,//数字键1
        R,//R键
        /// <summary>
        /// Count is not last, so it equals 42, and Del, F, X and ScreenShot (43 to 46) fall outside
        /// the range 0 to Count.
        /// </summary>
        Count,
        Del,//del键
        F,//F键
        X,//X键
        ScreenShot,//截图
    }

    // 摇杆方向
    public enum InputAxis
    {
        /// <summary>
        /// None is 0, the default for an unset field.
        /// </summary>
        None,
        JoystickXNegative,	// X轴负向(向左)
        JoystickXPositive,	// X轴正向(向右)
        JoystickYNegative,	// Y轴负向(向下)
        JoystickYPositive,	// Y轴正向(向上)
        JoystickAxis3Negative,// 轴3负向
        JoystickAxis3Positive,// 轴3正向
        JoystickAxis4Negative,// 轴4负向
        JoystickAxis4Positive,// 轴4正向
        JoystickAxis5Negative,// 轴5负向
        JoystickAxis5Positive,// 轴5正向

        /// <summary>
        /// Count is last, so it equals the number of members including None (11).
        /// </summary>
        Count,
    }

    // 乘员状态
    public enum ActorState
    {
        Idle,	// 待机
        Fly,	// 飞翔
    }

    // 动物状态
    public enum AnimalState
    {
        Idle,	// 待机
    }

    // 解锁条件类型
    public enum UnlockType
    {
        // 达到动物收集点数（点击一下动物得1点，不会重复）
        AnimalPoint,

        // 建筑等级（对应建筑状态为完成且等级不小于条件）
        BuildingLv,
    }

    // 建筑状态
    public enum BuildingState
    {
        /// <summary>
        /// Normal is 0, so an unset state reads as Normal.
        /// </summary>
        Normal,			// 正常（所有状态互斥）
        Construction,	// 建造中
        Complete,		// 已建成(含待拆除)
    }
    
    // 目标类型
    public enum TargetType
    {
        Center,     // 岛中心(固定)
        HalfAround, // 半环岛(随机中心)
        Around,     // 环岛(随机中心)
        Player,     // 玩家
        PushResource, // 推送资源位置（哲人王，随机中心）
        ShipPos,      // 飞船泊位（哲人王，随机中心）
        LandingPad    // 飞船泊位（哲人王，卡门）
    }

    // 槽位状态
    public enum SlotState
    {
        Wait,    // 等待
        Assign,  // 指派
        Deliver, // 到达
        Use      // 使用
    }
}
