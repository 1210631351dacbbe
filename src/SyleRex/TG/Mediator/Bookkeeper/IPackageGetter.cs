/*
 * Looks up a store package container by its Guid.
 */
using System;
using SyleRex.TG.Mediator.Bookkeeper.Payments;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public interface IPackageGetter
    {
        PackageContainer GetPackageById(Guid id);
    }
}
