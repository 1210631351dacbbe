/*
 * Serves as the plain implementation of CouponTemplateData with Price, Data and
 * AutoRespondCouponID, and also owns a static table from full class name to factory. The static
 * constructor fills the table by scanning the executing assembly, Register and Unregister edit it,
 * and CreateInstance builds an empty object by name, which CouponTemplateData_JsonNetConverter
 * then populates from JSON.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using IRT.Marshaller;

	[JsonConverter(typeof(CouponTemplateDataStruct_JsonNetConverter))]
    public class CouponTemplateDataStruct : CouponTemplateData, IRT.IRTTI {
        public CouponTemplateDataStruct() {
        }
		
		public CouponTemplateDataStruct(ItemUnit price, AbstractCouponData data, CouponTemplateID autoRespondCouponID) {
            this.Price = price;
            this.Data = data;
            this.AutoRespondCouponID = autoRespondCouponID;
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
		
		public CouponTemplateData ToCouponTemplateData() {
            CouponTemplateDataStruct result = new CouponTemplateDataStruct();
			result.Price = this.Price;
			result.Data = this.Data;
			result.AutoRespondCouponID = this.AutoRespondCouponID;
            return result;
        }
		
		public void LoadCouponTemplateData(CouponTemplateData value) {
            Price = value.Price;
			Data = value.Data;
			AutoRespondCouponID = value.AutoRespondCouponID;
        }

        /// <summary>
        /// The package and class name differ from the C# names, so this type's registry key is
        /// net.sylerex.services.bookkeeper.CouponTemplateData.Struct.
        /// </summary>
        public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper.CouponTemplateData";
        public static readonly String RTTI_CLASSNAME = "Struct";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponTemplateData.Struct";
        /// <summary>
        /// Static field initializers run before the static constructor body, so the table already
        /// exists when the scan calls Register.
        /// </summary>
        private static Dictionary<String, Func<Object>> __ctors = new Dictionary<String, Func<Object>>();

        /// <summary>
        /// Registers each non-interface type in the executing assembly that is assignable to
        /// CouponTemplateData and has a public RTTI_FULLCLASSNAME field, keyed by that field's
        /// value.
        /// </summary>
        static CouponTemplateDataStruct() {
            Type myType = typeof(CouponTemplateData);
            Assembly[] assemblies = { Assembly.GetExecutingAssembly() };
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (Exception)
                {
                    // If the assembly's types cannot all be loaded, the assembly is skipped and
                    // nothing from it is registered.
                    continue;
                }
				
                foreach (Type tp in types)
                {
                    if (myType.IsAssignableFrom(tp) && !tp.IsInterface) {
					    FieldInfo fi;
                        if ((fi = tp.GetField("RTTI_FULLCLASSNAME")) != null) {
                            // The foreach variable is fresh in each iteration, so every lambda
                            // creates its own type; Activator needs a public parameterless
                            // constructor, and a failure there only surfaces when CreateInstance
                            // runs the factory.
                            Register((String) fi.GetValue(null), () => Activator.CreateInstance(tp));
                        }
					}
                }
            }
        }

        /// <summary>
        /// Assigning by key means a later registration under the same id replaces the earlier one.
        /// </summary>
        public static void Register(String id, Func<Object> ctor) {
            __ctors[id] = ctor;
        }
		
		/// <summary>
		/// Removing an id that is not present does nothing.
		/// </summary>
		public static void Unregister(String id) {
            __ctors.Remove(id);
        }

        /// <summary>
        /// Each call runs the factory and so returns a new object; an unknown id throws a plain
        /// Exception that names it.
        /// </summary>
        public static Object CreateInstance(String id) {
            Func<Object> ctor;
            if (__ctors.TryGetValue(id, out ctor)) {
                return ctor();
            }
            throw new Exception("Unknown class name: " + id + " for interface CouponTemplateData.");
        }
    }
}
