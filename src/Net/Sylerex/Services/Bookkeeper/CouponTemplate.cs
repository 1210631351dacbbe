/*
 * Holds a coupon template: the CouponTemplateData fields Price, Data and AutoRespondCouponID plus
 * its own CouponTemplateID. ToCouponTemplateData and LoadCouponTemplateData move the three shared
 * fields to and from any CouponTemplateData, and the public RTTI_FULLCLASSNAME field lets
 * CouponTemplateDataStruct's static scan register a factory for this class.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(CouponTemplate_JsonNetConverter))]
    public class CouponTemplate : CouponTemplateData, IRT.IRTTI {
        public CouponTemplate() {
        }
		
		public CouponTemplate(ItemUnit price, AbstractCouponData data, CouponTemplateID autoRespondCouponID, CouponTemplateID id) {
            this.Price = price;
            this.Data = data;
            this.AutoRespondCouponID = autoRespondCouponID;
            this.Id = id;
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
		
		public ItemUnit Price { get; set; }
		public AbstractCouponData Data { get; set; }
		public CouponTemplateID AutoRespondCouponID { get; set; }
		public CouponTemplateID Id { get; set; }
		
		/// <summary>
		/// Returns a new CouponTemplateDataStruct holding the three shared fields; Id is not
		/// carried over.
		/// </summary>
		public CouponTemplateData ToCouponTemplateData() {
            CouponTemplateDataStruct result = new CouponTemplateDataStruct();
			result.Price = this.Price;
			result.Data = this.Data;
			result.AutoRespondCouponID = this.AutoRespondCouponID;
            return result;
        }
		
		/// <summary>
		/// Overwrites the three shared fields from value and keeps Id unchanged; a null value
		/// throws NullReferenceException.
		/// </summary>
		public void LoadCouponTemplateData(CouponTemplateData value) {
            Price = value.Price;
			Data = value.Data;
			AutoRespondCouponID = value.AutoRespondCouponID;
        }
		
		/// <summary>
		/// Renaming RTTI_FULLCLASSNAME or making it non-public would drop this class from the
		/// registry built in CouponTemplateDataStruct's static constructor.
		/// </summary>
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "CouponTemplate";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponTemplate";
    }
}
