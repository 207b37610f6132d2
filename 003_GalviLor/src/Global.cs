/*
 * Holds one process-wide list of ScanWeight implementations, null until assigned.
 */
using System.Collections.Generic;

namespace GalviLor
{
    public class Global
    {
        /// <summary>
        /// 扫码称重接口列表
        /// </summary>
        public static List<ScanWeight> ScanWeightData { get; set; }
    }
}
