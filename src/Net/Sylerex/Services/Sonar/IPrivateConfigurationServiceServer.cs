/*
 * Synchronous server contract for app configuration: each method takes the context first and
 * returns its Either result directly.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Sonar
{
    public interface IPrivateConfigurationServiceServer<C>
    {
        IRT.Either<GenericFailure, CommonSuccess> Configure(C ctx, AppId appId, SonarConfiguration config);
        IRT.Either<GenericFailure, SonarConfiguration> GetConfiguration(C ctx, AppId appId);
    }
}
