/*
 * Callback-style client for reading and writing an app's Sonar configuration. A typed success or
 * GenericFailure arrives as an Either in onSuccess, transport exceptions go to onFailure, and
 * onAny and the context are optional.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Sonar
{
    public interface IPrivateConfigurationServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
    {
        void Configure(AppId appId, SonarConfiguration config, System.Action<IRT.Either<GenericFailure, CommonSuccess>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        void GetConfiguration(AppId appId, System.Action<IRT.Either<GenericFailure, SonarConfiguration>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
    }
}
