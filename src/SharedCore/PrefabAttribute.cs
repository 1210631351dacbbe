using System;

namespace SharedCore
{
    /// <summary>
    /// Names the prefab in Resources that MonoSingleton.Instance instantiates when no instance
    /// exists yet.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PrefabAttribute : Attribute
    {
        public readonly string Name;

        public PrefabAttribute(string name)
        {
            Name = name;
        }
    }
}
