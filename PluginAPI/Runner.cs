using System;

namespace PluginAPI
{
    /// <summary>
    /// 菜单执行：Action 或页面链接(pack URI)
    /// </summary>
    public class Runner
    {
        public Action Action { get; set; }

        public string Link { get; set; }
    }
}
