using System;

using GalviLor.Utils;

namespace GalviLor
{
    /// <summary>
    /// 扫码称重接口
    /// </summary>
    public interface ScanWeight
    {
        /// <summary>
        /// 扫描名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="dataReceived"></param>
        void Start(Action<ScanWeightData> dataReceived);

        /// <summary>
        /// 发送下位机
        /// </summary>
        /// <param name="isSuccess"></param>
        void Send(string isSuccess);
        /// <summary>
        /// 关闭连接
        /// </summary>
        void Stop();
    }
}
