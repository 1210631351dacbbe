/*
 * Holds a flow action's id, name and output as plain properties. Its RTTI names put DefaultImpl
 * under the FlowAction interface path rather than directly under the apps package.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Plain implementation of FlowAction that its converter fills when reading.
    /// </summary>
    public class FlowAction_DefaultImpl : FlowAction
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowAction";
        public static readonly string RTTI_CLASSNAME = "DefaultImpl";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowAction.DefaultImpl";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Both numbers start at 0 and Name at null until they are set.
        /// </summary>
        public FlowAction_DefaultImpl() {}

        public ushort Id { get; set; }
        public string Name { get; set; }
        public ushort Output { get; set; }
    }
}
