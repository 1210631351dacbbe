/*
 * Server counterpart for bookkeeper configuration. After the call context, Configure takes an
 * AppId and a BookkeeperConfig, and GetConfiguration takes only the AppId.
 */
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivateBookkeeperConfigurationService

   public interface IPrivateBookkeeperConfigurationServiceServer<C> {
      PrivateBookkeeperConfigurationService.OutConfigure Configure(C ctx, AppId app, BookkeeperConfig config);
      PrivateBookkeeperConfigurationService.OutGetConfiguration GetConfiguration(C ctx, AppId app);
   }
}
