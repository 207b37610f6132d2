using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TMS.Deliver.Include;
using Xunit;

namespace Program.Tests
{
    public class WaybillNumberRuleTests : IDisposable
    {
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

            Assert.Equal("C123", WaybillNumberRule.ReturnNo("R123"));
            Assert.Equal("B7", WaybillNumberRule.ReturnNo("Q7"));
            Assert.Equal("Z7", WaybillNumberRule.ReturnNo("Z7"));
        }

        [Fact]
        public async Task EmptyRuleIsReadFromConfigThroughTheBackendAndKept()
        {
            var listener = new HttpListener();
            int port = Loopback.FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string body = null;
            var served = Task.Run(() =>
            {
                var context = listener.GetContext();
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    body = context.Request.Url.AbsolutePath + " " + reader.ReadToEnd();
                }
                var reply = Encoding.UTF8.GetBytes("{\"status\":\"success\",\"data\":[{\"KEY\":\"transfernum.rule\",\"VALUE\":\"^R(\\\\d+)$→T$1\"}]}");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });
            try
            {
                DataAccess.DataRequest = new Common.DataRequest { URL = "http://127.0.0.1:" + port };

                Assert.Equal("T123", WaybillNumberRule.ReturnNo("R123"));
                await served;
                Assert.Contains("/query {\"sql\":\"SELECT * FROM t_config where key = 'transfernum.rule'\"", body);
                Assert.Equal(@"^R(\d+)$→T$1", WaybillNumberRule.RuleStr);
            }
            finally
            {
                listener.Close();
            }
            Assert.Equal("T9", WaybillNumberRule.ReturnNo("R9"));
        }

        [Fact]
        public void AFailedQueryThrowsItsMessage()
        {
            var listener = new HttpListener();
            int port = Loopback.FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                var context = listener.GetContext();
                var reply = Encoding.UTF8.GetBytes("{\"status\":\"error\",\"message\":\"table missing\"}");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });
            try
            {
                DataAccess.DataRequest = new Common.DataRequest { URL = "http://127.0.0.1:" + port };

                Assert.Equal("table missing", Assert.Throws<Exception>(() => WaybillNumberRule.ReturnNo("R1")).Message);
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
