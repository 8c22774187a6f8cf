namespace Valvara.UI
{
    // 黑块亮度
    public enum UIBlack
    {
        /// <summary>
        /// Null is 0 and the rest follow in order, so Full is 4.
        /// </summary>
        Null=0,		// 透明
        VeryLow,	// 很低(多级菜单)
        Half,		// 一半
        Almost,		// 大部分
        Full,		// 全部(loading)
    }

    // 界面层级
    public enum UILayer
    {
        HUD,
        Main,
        Stay,
        Black,
        Low,
        Middle,
        High,
        VeryHigh,
    }
}
