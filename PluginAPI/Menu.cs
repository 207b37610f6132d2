/*
 * A node of the host's menu tree: a name, an optional Runner for what a click does, and the child
 * items.
 */
using System.Collections.Generic;

namespace PluginAPI
{
    /// <summary>
    /// 菜单
    /// </summary>
    public class Menu
    {
        public string Name { get; set; }

        public Runner Runner { get; set; }

        public IList<Menu> Items { get; } = new List<Menu>();
    }
}
