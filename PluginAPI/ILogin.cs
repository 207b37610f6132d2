using System;

namespace PluginAPI
{
    /// <summary>
    /// 登录接口
    /// </summary>
    public interface ILogin
    {
        /// <summary>
        /// 检查登录，结果通过回调返回
        /// </summary>
        void Check(Action<bool> cb);
    }
}
