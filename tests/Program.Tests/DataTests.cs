/*
 * Checks the OrderStatus and DetaType list extensions. With Optional set, each list grows by one
 * entry that comes first and has a null Value. The plain lists are pinned too: seventeen statuses
 * with 30, named 已取件, at index 6, and a single DetaType entry whose name and value are both 操作日期.
 */
using System.Linq;
using TMS.Deliver.Data;
using Xunit;

namespace Program.Tests
{
    public class DataTests
    {
        [Fact]
        public void OrderStatusOptionalPutsANoneEntryWithNoValueFirst()
        {
            var plain = new OrderStatus().ProvideValue();
            var optional = new OrderStatus { Optional = true }.ProvideValue();

            Assert.Equal(17, plain.Count);
            Assert.Equal(30, plain[6].Value);
            Assert.Equal("已取件", plain[6].Name);
            Assert.Equal(plain.Count + 1, optional.Count);
            Assert.Null(optional[0].Value);
            // For OrderStatus the added first entry is named 无; the DetaType test checks only its
            // null Value.
            Assert.Equal("无", optional[0].Name);
        }

        [Fact]
        public void DetaTypeOffersTheOperationDate()
        {
            var plain = new DetaType().ProvideValue();
            var optional = new DetaType { Optional = true }.ProvideValue();

            Assert.Equal("操作日期", plain.Single().Value);
            Assert.Equal("操作日期", plain.Single().Name);
            Assert.Null(optional[0].Value);
            Assert.Equal(2, optional.Count);
        }
    }
}
