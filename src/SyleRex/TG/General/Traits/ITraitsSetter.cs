/*
 * Sets a trait by path, using OverrideIfExists as the default update mode.
 */
namespace SyleRex.TG.General.Traits
{
    public interface ITraitsSetter
    {
        void SetTrait(string path, AbstractVariable value,
            UpdateTraitType updateType = UpdateTraitType.OverrideIfExists);
    }
}
