using System;

namespace Common.Utils
{
    /// <summary>
    /// 类型转换
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// null 或 DBNull 返回 default(T)
        /// </summary>
        public static T Convert<T>(this object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }
            return (T)System.Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
    }
}
