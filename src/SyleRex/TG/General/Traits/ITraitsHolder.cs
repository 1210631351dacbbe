/*
 * Access to system traits and user traits as name-to-variable dictionaries.
 */
using System.Collections.Generic;

namespace SyleRex.TG.General.Traits
{
    public interface ITraitsHolder
    {
        Dictionary<string, AbstractVariable> GetSystemTraits();

        Dictionary<string, AbstractVariable> GetUserTraits();
    }
}
