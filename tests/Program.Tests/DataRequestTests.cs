/*
 * Checks DataRequest.QueryList against a local Backend helper that answers with a fixed reply and
 * records what it received. The test covers both directions: the reply's columns must land on
 * their properties, and the recorded request must match what Post sends.
 */
using System.Threading.Tasks;
using TMS.Deliver.Models;
using Xunit;

namespace Program.Tests
{
    public class DataRequestTests
    {
        [Fact]
        public async Task QueryListSetsEachColumnOnItsPropertyAndSignsInWithTheKey()
        {
            // The reply is one row whose SERVICE_TYPE_ID and null MEMO test underscore matching
            // and the skipping of DBNull cells.
            using (var backend = new Backend("{\"status\":\"success\",\"data\":[{\"CODE\":\"EMS\",\"NAME\":\"邮政\",\"SERVICE_TYPE_ID\":3,\"MEMO\":null}]}"))
            {
                var request = new Common.DataRequest { URL = backend.Url, Key = "user", Secret = "pw" };

                var model = Assert.Single(request.QueryList<ExpressModel>("select * from t_express_model where code = ?", new object[] { "EMS" }));
                Assert.Equal("EMS", model.Code);
                Assert.Equal("邮政", model.Name);
                Assert.Equal(3, model.ServiceTypeId);
                Assert.Null(model.Memo);
                // The recorded request reads as header, path and body: the Basic header Post
                // builds from user and pw, then /query and the JSON that Query serializes.
                Assert.Equal("Basic dXNlcjpwdw== /query {\"sql\":\"select * from t_express_model where code = ?\",\"parameters\":[\"EMS\"]}", await backend.Request);
            }
        }
    }
}
