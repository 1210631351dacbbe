using System;
using SyleRex.TG;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Stateless;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Extensions;
using SyleRex.TG.Mediator.Controller;

namespace TGClient.Mediator
{
    /// <summary>
    /// The controller behind TGTime: the server's time (asked of the Vault service's "info") and
    /// the SDK's reliable clock. TimeController.cs beside it is another version, built on the
    /// ServicesClient of that version.
    /// </summary>
    public class TimeController : BaseController
    {
        private readonly StatelessTgClient client;

        public TimeController(Uri vault) : base(new ClassDependency(typeof(TGTime)))
        {
            client = new StatelessTgClient(vault);
        }

        /// <summary>
        /// timeout: seconds. The answer also sets the reliable clock.
        /// </summary>
        public void GetServerTime(int timeout, Action<DateTime> onSuccess, Action<Exception> onFail)
        {
            client.SendRequest(new ServiceInfoRequest(true) { Timeout = timeout }, new AsyncCallback<ServiceInfo>(response =>
            {
                new IndependentClock().SetServerTime(response.Content.TimeStamp);
                onSuccess?.Invoke(response.Content.TimeStamp.ToUniversalTime());
            }, onFail));
        }

        public bool IsCheater => IndependentClock.IsCheater;

        public DateTime ReliableUtcNow => IndependentClock.ReliableUtcNow;

        /// <summary>
        /// The device's offset, not one from the reliable time.
        /// </summary>
        public TimeSpan UtcOffset => DateTime.Now.GetUtcOffset();
    }
}
