/*
 * Identifies a coupon by two GUIDs, App and Id, and maps them to and from one text of the form
 * CouponID#app:id; ToString and From are inverses, and CouponID_JsonNetConverter uses them so the
 * id appears in JSON as a single string.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(CouponID_JsonNetConverter))]
    public class CouponID {
        public CouponID() {
        }
		
		public CouponID(Guid id, Guid app) {
            this.Id = id;
            this.App = app;
        }

        public String GetPackageName() {
            return RTTI_PACKAGE;
        }
		
		public String GetClassName() {
            return RTTI_CLASSNAME;
        }
		
		public String GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
		
		public Guid Id { get; set; }
		public Guid App { get; set; }
		
		/// <summary>
		/// App is written before Id, the opposite of the constructor's (id, app) order; default
		/// GUID text has only hex digits and hyphens, so escaping leaves it unchanged.
		/// </summary>
		public override String ToString() {
            String value="";
			value+=Uri.EscapeDataString(App.ToString())+":"+Uri.EscapeDataString(Id.ToString());
			
			return "CouponID#"+value;
		}

		public static CouponID From(String value) {
			// A null input throws ArgumentNullException, and text without the exact case-sensitive
			// CouponID# prefix throws ArgumentException.
			if(value == null) {
				throw new ArgumentNullException("value");
			}
			if(!value.StartsWith("CouponID#", StringComparison.Ordinal)) {
				throw new ArgumentException(String.Format("Expected identifier for type CouponID, got {0}", value));
			}
				
			// The prefix CouponID# is 9 characters, so Substring(9) leaves app:id, which must
			// split on ':' into exactly two parts; a missing or extra colon is rejected, and a
			// part that is not a GUID makes the Guid constructor throw FormatException.
			String[] parts = value.Substring(9).Split(idSplitter);
			if(parts.Length!= 2) {
				throw new ArgumentException(String.Format("Expected identifier for type CouponID with 2 parts, got {0} in string {1}", parts.Length, value));
			}
			
			CouponID result = new CouponID();
				result.App = new Guid(Uri.UnescapeDataString((parts[0])));
			result.Id = new Guid(Uri.UnescapeDataString((parts[1])));
			return result;
		}

        private static Char[] idSplitter = new Char[] {':'};
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "CouponID";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponID";
    }
}
