/*
 * Holds an app's details in settable properties: a Guid, a name, markets, platforms and salts. Its
 * RTTI full name joins the AppDetails interface path with DefaultImpl, which places the class
 * under that interface rather than directly under the apps package.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Plain implementation of AppDetails that its converter fills when reading.
    /// </summary>
    public class AppDetails_DefaultImpl : AppDetails
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppDetails";
        public static readonly string RTTI_CLASSNAME = "DefaultImpl";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppDetails.DefaultImpl";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Both lists start empty, so a default instance can be filled or enumerated without null
        /// checks. Salts stays null until set.
        /// </summary>
        public AppDetails_DefaultImpl() { Markets = new List<AppMarket>(); Platforms = new List<Platform>(); }

        public Guid FingerprintID { get; set; }
        public string Name { get; set; }
        public List<AppMarket> Markets { get; set; }
        public List<Platform> Platforms { get; set; }
        public AppSalts Salts { get; set; }
    }
}
