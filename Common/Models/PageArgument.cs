/*
 * Two row bounds set by callers; the class checks neither their order nor their range.
 */
namespace Common.Models
{
    /// <summary>
    /// 分页行号
    /// </summary>
    public class PageArgument
    {
        public int RowsStart { get; set; }

        public int RowsEnd { get; set; }
    }
}
