/*
 * Holds an ordered list of FlowVariableAction entries and reports fixed RTTI names under the
 * FlowTransformations package.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Plain implementation of FlowTransformations that its converter fills when reading.
    /// </summary>
    public class FlowTransformations_DefaultImpl : FlowTransformations
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowTransformations";
        public static readonly string RTTI_CLASSNAME = "DefaultImpl";
        /// <summary>
        /// The full name nests DefaultImpl under the FlowTransformations package, not directly
        /// under the apps package.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowTransformations.DefaultImpl";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Starts with an empty list, so callers can add to Transformations without first checking
        /// for null.
        /// </summary>
        public FlowTransformations_DefaultImpl() { Transformations = new List<FlowVariableAction>(); }

        public List<FlowVariableAction> Transformations { get; set; }
    }
}
