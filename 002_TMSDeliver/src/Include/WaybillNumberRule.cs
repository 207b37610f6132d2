/*
 * Rewrites a waybill number using regex rules read from the "transfernum.rule" config row and
 * cached in the static RuleStr. Each rule is "pattern→replacement", one rule per line. With no
 * rules, or no matching rule, the number comes back unchanged.
 */
using System;
using System.Text.RegularExpressions;
using Common.Utils;

namespace TMS.Deliver.Include
{
    public class WaybillNumberRule
    {

        /// <summary>
        /// 返回转单号
        /// </summary>
        /// <param name="WaybillNumber"></param>
        /// <returns></returns>
        public static string ReturnNo(string WaybillNumber)
        {
            string returnWaybillNumber = WaybillNumber;
            // The config is queried only while RuleStr is empty, so a missing row means a query on
            // every call. DataAccess.DataRequest must be set before the first call.
            if (string.IsNullOrEmpty(RuleStr))
            {
                var rows = DataAccess.DataRequest.Query("SELECT * FROM t_config where key = 'transfernum.rule'", DataColumnUtils.IsSelectedDefaultFalse).Rows;
                if (rows.Count > 0)
                {
                    RuleStr = rows[0]["VALUE"].Convert<string>();
                }
            }
            if (!string.IsNullOrEmpty(RuleStr))
            {
                if (RuleStr.Contains(Environment.NewLine))
                {
                    // Each matching line is applied to the original number, not to the previous
                    // result, so when several lines match the last one wins. For example,
                    // "^A(\d+)→B$1" turns A123 into B123.
                    foreach (var item in RuleStr.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var rules = Regex.Split(item, "→");
                        var pattern = rules[0];
                        if (Regex.IsMatch(WaybillNumber, pattern))
                        {
                            returnWaybillNumber = Regex.Replace(WaybillNumber, pattern, rules[1]);
                        }
                    }
                }
                else
                {
                    var rules = Regex.Split(RuleStr, "→");
                    var pattern = rules[0];
                    if (Regex.IsMatch(WaybillNumber, pattern))
                    {
                        returnWaybillNumber = Regex.Replace(WaybillNumber, pattern, rules[1]);
                    }
                }
            }

            return returnWaybillNumber;
        }

        public static string RuleStr { get; set; }
    }
}
