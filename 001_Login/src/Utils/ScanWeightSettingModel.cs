/*
 * Serializable holder for a scale setting name, which LoginWindow reads through SerializeUtils.
 */
using System;

namespace Login.Utils
{
    [Serializable]
    public class ScanWeightSettingModel
    {
        public string Name { get; set; }
    }
}
