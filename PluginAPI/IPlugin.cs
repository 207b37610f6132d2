namespace PluginAPI
{
    /// <summary>
    /// 插件接口
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// 插件名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 初始化顺序
        /// </summary>
        int InitIndex { get; }

        /// <summary>
        /// 初始化
        /// </summary>
        void Init();

        /// <summary>
        /// 宿主启动后
        /// </summary>
        void Started();
    }
}
