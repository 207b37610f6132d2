using System.Collections.Generic;

namespace PluginAPI
{
    /// <summary>
    /// 宿主环境
    /// </summary>
    public static class Environment
    {
        /// <summary>
        /// 主菜单
        /// </summary>
        public static IList<Menu> Menus { get; } = new List<Menu>();
    }
}
