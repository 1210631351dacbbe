/*
 * Server counterpart of the recipients listing, returning its Either result synchronously with a
 * leading context.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Sonar
{
    public interface IPrivateRecipientsServiceServer<C>
    {
        IRT.Either<GenericFailure, RecipientList> RetrieveOffset(C ctx, AppId appId, NotificationProvider provider, int? limit, int? offset);
    }
}
