/*
 * Builds Oracle SQL fragments as text. One is an IN condition split into groups of at most 1000
 * values joined with OR, since Oracle caps an IN list at 1000 expressions. The other is a ROWNUM
 * wrapper that pages a query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TMS.Deliver.Include
{
    /// <summary>
    /// SqlUtils
    /// </summary>
    public class SqlUtils
    {

        /// <summary>
        /// In范围查询
        /// </summary>
        /// <param name="ids">ids</param>
        /// <param name="field">field</param>
        /// <returns></returns>
        public static string getOracleSQLIn(List<int> ids, string field) //分批in处理
        {
            int maxSize = 1000;
            int total = ids.Count;
            // The number of groups is the count divided by 1000, rounded up. 2500 ids give 2500 %
            // 1000 = 500, so 2 + 1 = 3 groups of 1000, 1000 and 500. 2000 ids give exactly 2, and
            // an empty list gives 0 groups and an empty string.
            int num = total % maxSize;
            if (num == 0)
            {
                num = total / maxSize;
            }
            else
            {
                num = (total / maxSize) + 1;
            }
            string result = "";
            for (int i = 0; i < num; i++)
            {
                int fromIndex = i * maxSize;
                int toIndex = Math.Min(fromIndex + maxSize, total);
                string temp = string.Join(",", ids.GetRange(fromIndex, toIndex - fromIndex).ToArray());
                if (i != 0)
                {
                    result += " or ";
                }
                result += field + " in (" + temp + ") ";
            }
            return result;
        }

        internal static object getOracleSQLIn(List<string> list, string field)
        {
            int maxSize = 1000;
            int total = list.Count;
            int num = total % maxSize;
            if (num == 0)
            {
                num = total / maxSize;
            }
            else
            {
                num = (total / maxSize) + 1;
            }
            string result = "";
            for (int i = 0; i < num; i++)
            {
                int fromIndex = i * maxSize;
                int toIndex = Math.Min(fromIndex + maxSize, total);
                // Joining with ',' inside the outer quotes quotes every value. Single quotes
                // inside a value are doubled, so a'b becomes a''b, and a null value becomes an
                // empty quoted string.
                string temp = string.Join("','", list.GetRange(fromIndex, toIndex - fromIndex).Select(s => s == null ? null : s.Replace("'", "''")).ToArray());
                if (i != 0)
                {
                    result += " or ";
                }
                result += field + " in ('" + temp + "') ";
            }
            return result;
        }

        /// <summary>
        /// 转换sql
        /// </summary>
        /// <param name="sql">sql</param>
        /// <param name="rowsStart">起始行号</param>
        /// <param name="rowsEnd">结束行号</param>
        /// <returns></returns>
        public static string ConvertSql(string sql, int rowsStart, int rowsEnd)
        {
            // The second argument is the inclusive upper row bound and the third is the exclusive
            // lower one, so ConvertSql(q, 20, 10) returns rows 11 to 20 of q.
            return string.Format("select * from (select i.*, rownum rn from ({0}) i where rownum <= {1}) where RN >{2}", sql, rowsStart, rowsEnd);
        }
    }
}
