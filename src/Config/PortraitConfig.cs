namespace Valvara
{
    /// <summary>
    /// The unlock value is kept as a string.
    /// </summary>
    public class PortraitConfig : Config
    {
        /// <summary>
        /// 解锁条件的值
        /// </summary>
        public string unlock;
    }
}
