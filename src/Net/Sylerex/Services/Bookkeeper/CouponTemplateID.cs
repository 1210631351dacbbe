/*
 * Identifies a coupon template by two GUIDs, App and Id, and maps them to and from one text of the
 * form CouponTemplateID#app:id; ToString and From are inverses, and
 * CouponTemplateID_JsonNetConverter uses them so the id appears in JSON as a single string.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(CouponTemplateID_JsonNetConverter))]
    public class CouponTemplateID {
        public CouponTemplateID() {
        }
		
		public CouponTemplateID(Guid id, Guid app) {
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
			
			return "CouponTemplateID#"+value;
		}

		public static CouponTemplateID From(String value) {
			// A null input throws ArgumentNullException, and text without the exact case-sensitive
			// CouponTemplateID# prefix throws ArgumentException.
			if(value == null) {
				throw new ArgumentNullException("value");
			}
			if(!value.StartsWith("CouponTemplateID#", StringComparison.Ordinal)) {
				throw new ArgumentException(String.Format("Expected identifier for type CouponTemplateID, got {0}", value));
			}
				
			// The prefix CouponTemplateID# is 17 characters, so Substring(17) leaves app:id, which
			// must split on ':' into exactly two parts; any other count is rejected, and a part
			// that is not a GUID makes the Guid constructor throw FormatException.
			String[] parts = value.Substring(17).Split(idSplitter);
			if(parts.Length!= 2) {
				throw new ArgumentException(String.Format("Expected identifier for type CouponTemplateID with 2 parts, got {0} in string {1}", parts.Length, value));
			}
			
			CouponTemplateID result = new CouponTemplateID();
				result.App = new Guid(Uri.UnescapeDataString((parts[0])));
			result.Id = new Guid(Uri.UnescapeDataString((parts[1])));
			return result;
		}

        private static Char[] idSplitter = new Char[] {':'};
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "CouponTemplateID";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponTemplateID";
    }
}
