namespace Common.Models
{
    /// <summary>
    /// 整数选项，Value 为 null 表示不筛选
    /// </summary>
    public class IntEntry : Selectable
    {
        public string Name { get; set; }

        public int? Value { get; set; }
    }
}
