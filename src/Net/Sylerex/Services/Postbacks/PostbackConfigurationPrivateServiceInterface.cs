/*
 * Declares the postback configuration service contract in two forms. The server form answers
 * GetConfiguration, Configure and Cleanup synchronously for an app, taking a caller context first.
 * The client form issues the same three calls and hands each outcome to callbacks instead of
 * returning it.
 */
using System;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Postbacks
{
	public interface IPrivateConfigurationServiceServer<C>
	{
		PrivateConfigurationService.OutGetConfiguration GetConfiguration(C ctx, AppId appId);
		PrivateConfigurationService.OutConfigure Configure(C ctx, AppId appId, PostbackConfiguration config);
		PrivateConfigurationService.OutCleanup Cleanup(C ctx, AppId appId);
	}

	/// <summary>
	/// C must be a reference type implementing IClientTransportContext, so ctx can default to null
	/// when a caller passes no per-call context.
	/// </summary>
	public interface IPrivateConfigurationServiceClient<C> where C: class, IClientTransportContext
	{
		void GetConfiguration(AppId appId, Action<PrivateConfigurationService.OutGetConfiguration> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
		void Configure(AppId appId, PostbackConfiguration config, Action<PrivateConfigurationService.OutConfigure> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
		void Cleanup(AppId appId, Action<PrivateConfigurationService.OutCleanup> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
	}
}
