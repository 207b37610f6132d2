/*
 * A checkable option with a display name and a string value; IsSelected comes from Selectable.
 */
namespace Common.Models
{
    /// <summary>
    /// 字符串选项
    /// </summary>
    public class StringEntry : Selectable
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
