/*
 * Gives game code time values: server time fetched through ServiceClients, plus cheat state and
 * reliable UTC time from IndependentClock and the local UTC offset from the system clock.
 * GetServerTime turns the service-info reply into one of two callbacks.
 */
using System;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Mediator.Controller;
using TGClient.Core.Utils;
using SyleRex.TG;
using SyleRex.TG.Extentions;
using SyleRex.TG.Extensions;

namespace TGClient.Mediator
{
	public class TimeController : BaseController
	{
		private readonly IndependentClock independentClock;
		private readonly ServiceClients client;
		
		public TimeController(IndependentClock clock, ServiceClients serviceClient) :
			base(new ClassDependency(typeof(TGTime)))
		{
			independentClock = clock;
			client = serviceClient;
		}
		
		/// <summary>
		/// A null info reply and a thrown exception both lead to onFail; either callback may be
		/// null.
		/// </summary>
		public void GetServerTime(int timeout, Action<DateTime> onSuccess, Action onFail)
		{
			client.GetServiceInfo(true, timeout, info =>
			{
				if (info != null)
				{
					if (onSuccess != null)
						onSuccess(info.TimeStamp);
				}
				else
				{
					if (onFail != null)
						onFail();
				}
			}, exception => onFail?.Invoke());
		}

		public bool IsCheater => independentClock.IsCheater;
		public DateTime ReliableUtcNow => independentClock.ReliableUtcNow;
		public TimeSpan UtcOffset => DateTime.Now.GetUtcOffset();
	}
}
