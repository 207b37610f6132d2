/*
 * Each read of the property builds a new column, since one DataColumn can belong to only one
 * table.
 */
using System.Data;

namespace Common.Utils
{
    public static class DataColumnUtils
    {
        /// <summary>
        /// 新的勾选列 IsSelected，默认 false
        /// </summary>
        public static DataColumn IsSelectedDefaultFalse => new DataColumn("IsSelected", typeof(bool)) { DefaultValue = false };
    }
}
