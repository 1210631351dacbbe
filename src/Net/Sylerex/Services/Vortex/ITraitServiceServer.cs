/*
 * Server side of trait sending, returning the Either result synchronously.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Vortex
{
    public interface ITraitServiceServer<C>
    {
        IRT.Either<GenericFailure, CommonSuccess> SendTraits(C ctx, ClientTraitData payload);
    }
}
