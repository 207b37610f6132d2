namespace GalviLor.Utils
{
    /// <summary>
    /// 日志设置
    /// </summary>
    public class LogSetting
    {
        /// <summary>
        /// 是否开启日志显示
        /// </summary>
        public static bool IsOpen { get; set; }
    }
}
