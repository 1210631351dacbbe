/*
 * Byte-sized modes for writing a trait; CreateIfNotExists is the zero value.
 */
namespace SyleRex.TG.General.Traits
{
    public enum UpdateTraitType : byte
    {
        CreateIfNotExists,
        CreateOrOverride,
        OverrideIfExists,
        OverrideIfExistsEvenIfLocked
    }
}
