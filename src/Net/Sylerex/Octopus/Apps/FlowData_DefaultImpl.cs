/*
 * Holds a flow's full data (name, creator, tags, content and design) as plain properties. Because
 * it implements FlowData and defines a public RTTI_FULLCLASSNAME, the FlowData registry scan
 * accepts it when it sits in the same assembly as FlowData.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Plain implementation of FlowData that its converter fills when reading.
    /// </summary>
    public class FlowData_DefaultImpl : FlowData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowData";
        public static readonly string RTTI_CLASSNAME = "DefaultImpl";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowData.DefaultImpl";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Tags begins empty; the string properties and CreatedBy start unset.
        /// </summary>
        public FlowData_DefaultImpl() { Tags = new List<Tag>(); }

        public string Name { get; set; }
        public UserID CreatedBy { get; set; }
        public List<Tag> Tags { get; set; }
        public string Content { get; set; }
        public string Design { get; set; }
    }
}
