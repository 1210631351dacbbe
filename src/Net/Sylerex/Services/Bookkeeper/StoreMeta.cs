/*
 * Enumerates import specification formats JSON, CSV and XML, numbered from zero.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   public enum StoreMeta : int {
      ImportSpecJSON = 0,
      ImportSpecCSV = 1,
      ImportSpecXML = 2
   }
}
