/*
 * A serializable settings object whose only member is a Name string.
 */
using System;

namespace GalviLor.Utils
{
    /// <summary>
    /// 扫码称重设置
    /// </summary>
    [Serializable]
    public class ScanWeightSettingModel
    {
        public string Name { get; set; }
    }
}
