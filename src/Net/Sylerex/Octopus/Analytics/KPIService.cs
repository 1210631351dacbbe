namespace Net.Sylerex.Octopus.Analytics
{
	using Net.Sylerex.Services.Crawler;
	using Net.Sylerex.Octopus.Common;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System;
	/// <summary>
	/// Query is the Crawler type sharing its name with the parameter; each query runs against one
	/// Common.Environment.
	/// </summary>
	public interface IKPIServiceClient<C> where C : class, IClientTransportContext
	{
		void Query(Query query, Common.Environment env, Action<KPIService.OutQuery> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	public interface IKPIServiceServer<C>
	{
		KPIService.OutQuery Query(C ctx, Query query, Common.Environment env);
	}
}
