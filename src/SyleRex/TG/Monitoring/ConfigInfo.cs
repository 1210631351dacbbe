/*
 * Holds a config snapshot for monitoring. DownloadedVersion stays null when no downloaded version
 * could be read.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG.Monitoring
{
    public class ConfigInfo
    {
        public int CurrentVersion;

        public DateTime UpdatedTime;

        public int? DownloadedVersion;

        public Dictionary<string, TGMonitoring.CompositeConfigValue> Values;
        
        public List<ConfigMutation> Mutations;
    }
}
