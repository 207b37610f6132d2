namespace Common
{
    /// <summary>
    /// 后台返回结果
    /// </summary>
    public class Result<T>
    {
        /// <summary>
        /// success 为成功
        /// </summary>
        public string Status { get; set; }

        public string Message { get; set; }

        public T Data { get; set; }
    }
}
