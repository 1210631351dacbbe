/*
 * Holds a flow's brief data, which is its name, creator id and tags, with RTTI names placed under
 * the FlowBriefData interface path.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Plain implementation of FlowBriefData that its converter fills when reading.
    /// </summary>
    public class FlowBriefData_DefaultImpl : FlowBriefData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowBriefData";
        public static readonly string RTTI_CLASSNAME = "DefaultImpl";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowBriefData.DefaultImpl";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Tags starts as an empty list so it can be enumerated straight away. Name and CreatedBy
        /// stay unset until assigned.
        /// </summary>
        public FlowBriefData_DefaultImpl() { Tags = new List<Tag>(); }

        public string Name { get; set; }
        public UserID CreatedBy { get; set; }
        public List<Tag> Tags { get; set; }
    }
}
