/*
 * Exercises WaybillNumberRule.ReturnNo, which rewrites a waybill number using lines of the form
 * pattern→replacement held in the static RuleStr. When RuleStr is null, the rule is fetched from
 * t_config through DataAccess.DataRequest, so those tests start a local Backend and point
 * DataRequest at it.
 */
using System;
using System.Threading.Tasks;
using TMS.Deliver.Include;
using Xunit;

namespace Program.Tests
{
    public class WaybillNumberRuleTests : IDisposable
    {
        /// <summary>
        /// RuleStr and DataRequest are static, so they are cleared after each test to keep a rule
        /// or backend from leaking into the next.
        /// </summary>
        public void Dispose()
        {
            WaybillNumberRule.RuleStr = null;
            DataAccess.DataRequest = null;
        }

        [Fact]
        public void OneRuleReplacesAMatchingNumber()
        {
            WaybillNumberRule.RuleStr = @"^R(\d+)$→T$1";

            Assert.Equal("T123", WaybillNumberRule.ReturnNo("R123"));
            Assert.Equal("X123", WaybillNumberRule.ReturnNo("X123"));
        }

        [Fact]
        public void WithSeveralLinesTheLaterMatchWins()
        {
            WaybillNumberRule.RuleStr = @"^R(\d+)$→A$1" + Environment.NewLine + @"^Q(\d+)$→B$1" + Environment.NewLine + @"^R(\d+)$→C$1";

            // R123 matches both the first and third lines, and the third line's result is kept.
            Assert.Equal("C123", WaybillNumberRule.ReturnNo("R123"));
            Assert.Equal("B7", WaybillNumberRule.ReturnNo("Q7"));
            Assert.Equal("Z7", WaybillNumberRule.ReturnNo("Z7"));
        }

        [Fact]
        public void BlankLinesInTheRuleTextAreSkipped()
        {
            WaybillNumberRule.RuleStr = @"^R(\d+)$→T$1" + Environment.NewLine + Environment.NewLine + @"^Q(\d+)$→B$1" + Environment.NewLine;

            Assert.Equal("T123", WaybillNumberRule.ReturnNo("R123"));
            Assert.Equal("Z7", WaybillNumberRule.ReturnNo("Z7"));
        }

        [Fact]
        public async Task EmptyRuleIsReadFromConfigThroughTheBackendAndKept()
        {
            using (var backend = new Backend("{\"status\":\"success\",\"data\":[{\"KEY\":\"transfernum.rule\",\"VALUE\":\"^R(\\\\d+)$→T$1\"}]}"))
            {
                DataAccess.DataRequest = new Common.DataRequest { URL = backend.Url };

                Assert.Equal("T123", WaybillNumberRule.ReturnNo("R123"));
                // The query goes to the /query path with the SQL in the JSON body.
                Assert.Contains("/query {\"sql\":\"SELECT * FROM t_config where key = 'transfernum.rule'\"", await backend.Request);
                Assert.Equal(@"^R(\d+)$→T$1", WaybillNumberRule.RuleStr);
            }
            // The backend is disposed here, yet the rule still applies, because it was kept in
            // RuleStr and not fetched again.
            Assert.Equal("T9", WaybillNumberRule.ReturnNo("R9"));
        }

        [Fact]
        public void AFailedQueryThrowsItsMessage()
        {
            using (var backend = new Backend("{\"status\":\"error\",\"message\":\"table missing\"}"))
            {
                DataAccess.DataRequest = new Common.DataRequest { URL = backend.Url };

                Assert.Equal("table missing", Assert.Throws<Exception>(() => WaybillNumberRule.ReturnNo("R1")).Message);
            }
        }
    }
}
