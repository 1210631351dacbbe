/*
 * Minutely through Yearly take the ascending values 1 to 6; Perpetual is zero and is therefore the
 * default.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   public enum DeliverySchedule : int {
      Perpetual = 0,
      Minutely = 1,
      Hourly = 2,
      Daily = 3,
      Weekly = 4,
      Monthly = 5,
      Yearly = 6
   }
}
