/*
 * Callback-based client contract for storing and reading a BookkeeperConfig for each application,
 * keyed by AppId. Both calls return void and report through onSuccess or onFailure; onAny and the
 * context are optional.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivateBookkeeperConfigurationService

   public interface IPrivateBookkeeperConfigurationServiceClient<C> where C : class, IClientTransportContext {
        void Configure(AppId app, BookkeeperConfig config, Action<PrivateBookkeeperConfigurationService.OutConfigure> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetConfiguration(AppId app, Action<PrivateBookkeeperConfigurationService.OutGetConfiguration> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
