/*
 * Client for a backend that takes JSON over HTTP POST. Every query method goes through Query,
 * which sends the SQL and its positional parameters to /query through Post and turns the reply's
 * data into a DataTable. QueryDictionary keeps the first row as a map from column name to value.
 * QueryList maps each row onto a new object by matching column names to property names. URL must
 * be set before any call, and a non-empty Key adds Basic authorization.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Common
{
    /// <summary>
    /// 后台数据请求
    /// </summary>
    public class DataRequest
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 后台地址
        /// </summary>
        public string URL { get; set; }

        public string Key { get; set; }

        public string Secret { get; set; }

        /// <summary>
        /// POST json 到 URL + api，返回 {"status","message","data"}
        /// </summary>
        public Result<T> Post<T>(string api, string json, int timeout, bool log = false)
        {
            if (log)
            {
                _logger.Debug("请求：" + api + " " + json);
            }
            var request = (HttpWebRequest)WebRequest.Create(URL + api);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            // HttpWebRequest.Timeout is in milliseconds, so the 300000 that Query passes is five
            // minutes.
            request.Timeout = timeout;
            if (!string.IsNullOrEmpty(Key))
            {
                // The header is Basic plus the base64 of the UTF-8 bytes of Key, a colon and
                // Secret.
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Key + ":" + Secret));
            }
            byte[] body = Encoding.UTF8.GetBytes(json);
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            string reply;
            // GetResponse throws WebException on an HTTP error status, so such replies never reach
            // deserialization.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                reply = reader.ReadToEnd();
            }
            if (log)
            {
                _logger.Debug("响应：" + reply);
            }
            return JsonConvert.DeserializeObject<Result<T>>(reply);
        }

        /// <summary>
        /// 查询，? 按位置绑定参数
        /// </summary>
        public DataTable Query(string sql, object[] parameters, DataColumn column, bool log = false)
        {
            // Null parameters become an empty array, so the body always carries a parameters list.
            var json = JsonConvert.SerializeObject(new { sql = sql, parameters = parameters ?? new object[0] });
            var result = Post<DataTable>("/query", json, 300000, log);
            // Any status other than the exact string success throws, carrying the backend's
            // message.
            if (result.Status != "success")
            {
                throw new Exception(result.Message);
            }
            // A reply without data gives an empty table rather than null, so callers can read Rows
            // directly.
            var table = result.Data ?? new DataTable();
            if (column != null)
            {
                table.Columns.Add(column);
            }
            return table;
        }

        public DataTable Query(string sql, DataColumn column)
        {
            return Query(sql, null, column);
        }

        public Dictionary<string, object> QueryDictionary(string sql, bool log = false)
        {
            return QueryDictionary(sql, null, log);
        }

        /// <summary>
        /// 第一行，无数据时为 null
        /// </summary>
        public Dictionary<string, object> QueryDictionary(string sql, object[] parameters, bool log = false)
        {
            var table = Query(sql, parameters, null, log);
            // No rows gives null, not an empty dictionary; values are returned as stored, DBNull
            // included.
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => table.Rows[0][c]);
        }

        /// <summary>
        /// 每行转成 T，列 SERVICE_TYPE_ID 对应属性 ServiceTypeId
        /// </summary>
        public IList<T> QueryList<T>(string sql, object[] parameters) where T : new()
        {
            var table = Query(sql, parameters, null);
            // Each column maps to the first property whose name equals the column name without
            // underscores, ignoring case. SERVICE_TYPE_ID finds ServiceTypeId. A column with no
            // match maps to null and is skipped below.
            var properties = table.Columns.Cast<DataColumn>().ToDictionary(c => c, c => typeof(T).GetProperties()
                .FirstOrDefault(p => string.Equals(p.Name, c.ColumnName.Replace("_", ""), StringComparison.OrdinalIgnoreCase)));
            var list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                // DBNull cells are skipped, so the property keeps its default; a null MEMO leaves
                // Memo null.
                foreach (var column in properties.Where(c => c.Value != null && row[c.Key] != DBNull.Value))
                {
                    var type = column.Value.PropertyType;
                    // The value is converted to the underlying type of a nullable property, so a
                    // numeric 3 sets an int? property. A value that cannot convert throws.
                    column.Value.SetValue(item, Convert.ChangeType(row[column.Key], Nullable.GetUnderlyingType(type) ?? type));
                }
                list.Add(item);
            }
            return list;
        }
    }
}
