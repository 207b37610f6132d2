/*
 * Supplies the date-type choices as name/value entries for binding: one entry with a fixed string
 * Value and a localized Name. When Optional is set, a blank "none" entry with no Value is put
 * first.
 */
using Common;
using Common.Models;
using System.Collections.Generic;
using System.Linq;
using TMS.Deliver.Include;

namespace TMS.Deliver.Data
{
    /// <summary>
    /// 数据时间类型
    /// </summary>
    public class DetaType : CollectionMarkupExtension<StringEntry>
    {
        public override IList<StringEntry> ProvideValue()
        {
            IList<StringEntry> entries = new StringEntry[]
            {
                new StringEntry { Value = "操作日期", Name = Language.Get("Lang.OperationDate") },
            }.ToList();
            if (Optional)
            {
                entries.Insert(0, new StringEntry { Name = Language.Get("Lang.None") });
            }
            return entries;
        }
    }
}
