/*
 * Checks how SqlUtils builds Oracle SQL: an IN filter split into groups of 1000 ids, and a rownum
 * window.
 */
using System.Collections.Generic;
using System.Linq;
using TMS.Deliver.Include;
using Xunit;

namespace Program.Tests
{
    public class SqlUtilsTests
    {
        [Fact]
        public void IdsAreCutIntoGroupsOf1000JoinedWithOr()
        {
            var sql = SqlUtils.getOracleSQLIn(Enumerable.Range(1, 2500).ToList(), "o.id");

            var groups = sql.Split(new[] { " or " }, System.StringSplitOptions.None);
            // 2500 ids give the groups 1–1000, 1001–2000 and 2001–2500, so three parts.
            Assert.Equal(3, groups.Length);
            Assert.Equal("o.id in (" + string.Join(",", Enumerable.Range(1, 1000)) + ") ", groups[0]);
            Assert.Equal("o.id in (" + string.Join(",", Enumerable.Range(2001, 500)) + ") ", groups[2]);
            Assert.Equal("", SqlUtils.getOracleSQLIn(new List<int>(), "o.id"));
        }

        [Fact]
        public void ConvertSqlKeepsRowsAboveEndUpToStart()
        {
            // Rows 11 to 20: the inner rownum keeps up to 20 and the outer RN filter drops the
            // first 10.
            Assert.Equal("select * from (select i.*, rownum rn from (select 1 from dual) i where rownum <= 20) where RN >10",
                SqlUtils.ConvertSql("select 1 from dual", 20, 10));
        }
    }
}
