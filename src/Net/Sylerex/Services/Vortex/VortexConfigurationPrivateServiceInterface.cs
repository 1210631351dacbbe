/*
 * Declares the Vortex configuration service contract. A server interface answers GetConfiguration
 * and Configure synchronously with a caller context, and a client interface issues the same two
 * calls with outcomes passed to callbacks. Unlike the postback contract, it has no Cleanup call,
 * and Configure takes a VortexConfiguration.
 */
using System;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Vortex
{
	public interface IPrivateConfigurationServiceServer<C>
	{
		PrivateConfigurationService.OutGetConfiguration GetConfiguration(C ctx, AppId appId);
		PrivateConfigurationService.OutConfigure Configure(C ctx, AppId appId, VortexConfiguration config);
	}

	public interface IPrivateConfigurationServiceClient<C> where C: class, IClientTransportContext
	{
		void GetConfiguration(AppId appId, Action<PrivateConfigurationService.OutGetConfiguration> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
		void Configure(AppId appId, VortexConfiguration config, Action<PrivateConfigurationService.OutConfigure> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
	}
}
