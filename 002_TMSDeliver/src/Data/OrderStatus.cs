/*
 * Builds the list of order-status choices for binding. Each integer status code is paired with a
 * localized name whose key is the code appended to a common prefix. The list is rebuilt on every
 * ProvideValue call, so the names follow the language resource at that moment. With Optional set,
 * a leading "none" entry is added.
 */
using Common;
using Common.Models;
using System.Collections.Generic;
using System.Linq;
using TMS.Deliver.Include;

namespace TMS.Deliver.Data
{
    public class OrderStatus : CollectionMarkupExtension<IntEntry>
    {
        public override IList<IntEntry> ProvideValue()
        {
            // Entries stay in ascending code order, which is the order they are shown in. To add a
            // status, add an entry here and a language key ending in the same number.
            IList<IntEntry> entries = new IntEntry[]
            {
                new IntEntry { Value = 10, Name = Language.Get("Lang.Status.Order.10") },
                new IntEntry { Value = 11, Name = Language.Get("Lang.Status.Order.11") },
                new IntEntry { Value = 12, Name = Language.Get("Lang.Status.Order.12") },
                new IntEntry { Value = 20, Name = Language.Get("Lang.Status.Order.20") },
                new IntEntry { Value = 21, Name = Language.Get("Lang.Status.Order.21") },
                new IntEntry { Value = 22, Name = Language.Get("Lang.Status.Order.22") },
                new IntEntry { Value = 30, Name = Language.Get("Lang.Status.Order.30") },
                new IntEntry { Value = 41, Name = Language.Get("Lang.Status.Order.41") },
                new IntEntry { Value = 42, Name = Language.Get("Lang.Status.Order.42") },
                new IntEntry { Value = 43, Name = Language.Get("Lang.Status.Order.43") },
                new IntEntry { Value = 44, Name = Language.Get("Lang.Status.Order.44") },
                new IntEntry { Value = 45, Name = Language.Get("Lang.Status.Order.45") },
                new IntEntry { Value = 46, Name = Language.Get("Lang.Status.Order.46") },
                new IntEntry { Value = 47, Name = Language.Get("Lang.Status.Order.47") },
                new IntEntry { Value = 50, Name = Language.Get("Lang.Status.Order.50") },
                new IntEntry { Value = 60, Name = Language.Get("Lang.Status.Order.60") },
                new IntEntry { Value = 70, Name = Language.Get("Lang.Status.Order.70") }
            }.ToList();
            if (Optional)
            {
                // The "none" entry leaves Value at the int default of 0. None of the listed codes
                // use 0, so it can't be confused with a real status.
                entries.Insert(0, new IntEntry { Name = Language.Get("Lang.None") });
            }
            return entries;
        }
    }
}
