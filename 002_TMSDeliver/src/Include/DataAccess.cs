using Common;

namespace TMS.Deliver.Include
{
    /// <summary>
    /// 数据访问层
    /// </summary>
    public class DataAccess
    {
        /// <summary>
        /// 数据访问器
        /// </summary>
        public static DataRequest DataRequest { get; set; }
    }
}
