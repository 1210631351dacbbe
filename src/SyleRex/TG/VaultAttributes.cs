using System;

namespace SyleRex.TG
{
    /// <summary>
    /// How a player profile field is written to the vault. A field marked VaultDontSave stays on
    /// the device.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VaultDontSaveAttribute : Attribute { }

    /// <summary>
    /// The field also goes to the profile's public part ("$public"), which other players can read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VaultPublicAttribute : Attribute { }

    /// <summary>
    /// The field's members are written as top-level keys of their own instead of one value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VaultExpandAttribute : Attribute { }

    /// <summary>
    /// As VaultExpand, through every level below.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VaultExpandRecursiveAttribute : Attribute { }

    /// <summary>
    /// Stops a recursive expansion at this field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VaultStopExpandAttribute : Attribute { }

    /// <summary>
    /// Each entry of the dictionary is a key of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VaultExpandDictionaryAttribute : Attribute { }

    /// <summary>
    /// The array is written in slices of SliceSize entries, each a key of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VaultExpandArrayAttribute : Attribute
    {
        public readonly int SliceSize;

        public VaultExpandArrayAttribute(int sliceSize)
        {
            SliceSize = sliceSize;
        }
    }
}
