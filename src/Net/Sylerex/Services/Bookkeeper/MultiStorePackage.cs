/*
 * Holds a package with per-store ids and store packages, an anchor cost and currency, metadata,
 * deliveries and goods. It is serialized through MultiStorePackage_JsonNetConverter.
 * ToPackageContent and LoadPackageContent move the fields it shares with PackageContent between
 * this record and that interface. Collections always pass between instances by reference.
 */
#pragma warning disable 219, 162

namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    using System.Collections.Generic;
    
    using IRT;
    using IRT.Marshaller;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [JsonConverter(typeof(MultiStorePackage_JsonNetConverter))]
    public class MultiStorePackage : PackageContent, IRTTI
    {
        public readonly static string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public readonly static string RTTI_CLASSNAME = "MultiStorePackage";
        public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.MultiStorePackage";
        
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public String Name { get; set; }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Keyed by Store. In JSON, each key becomes the Store's ToString text.
        /// </summary>
        public System.Collections.Generic.Dictionary<Store, String> StoreID { get; set; }
        public Int32 AnchorCost { get; set; }
        public Boolean Public { get; set; }
        public System.Collections.Generic.Dictionary<Store, StorePackage> Stores { get; set; }
        public PackageID Id { get; set; }
        public System.Collections.Generic.Dictionary<String, String> Meta { get; set; }
        public StoreCurrency AnchorCurrency { get; set; }
        public System.Collections.Generic.List<Delivery> Deliveries { get; set; }
        public System.Collections.Generic.List<ItemUnit> Goods { get; set; }
        public Boolean Disabled { get; set; }
        public PackageType Type { get; set; }

        /// <summary>
        /// Every collection starts empty because the converter enumerates StoreID, Stores, Meta,
        /// Deliveries and Goods without null checks. UpdatedAt keeps its default, DateTime.MinValue
        /// with Kind Unspecified.
        /// </summary>
        public MultiStorePackage()
        {
            StoreID = new System.Collections.Generic.Dictionary<Store, String>();
            Stores = new System.Collections.Generic.Dictionary<Store, StorePackage>();
            Meta = new System.Collections.Generic.Dictionary<String, String>();
            Deliveries = new System.Collections.Generic.List<Delivery>();
            Goods = new System.Collections.Generic.List<ItemUnit>();
        }
        
        /// <summary>
        /// Stores each argument unchanged, keeping dictionaries and lists by reference rather than
        /// copying them.
        /// </summary>
        public MultiStorePackage
        (
            String name,
            DateTime updatedAt,
            System.Collections.Generic.Dictionary<Store, String> storeID,
            Int32 anchorCost,
            Boolean @public,
            System.Collections.Generic.Dictionary<Store, StorePackage> stores,
            PackageID id,
            System.Collections.Generic.Dictionary<String, String> meta,
            StoreCurrency anchorCurrency,
            System.Collections.Generic.List<Delivery> deliveries,
            System.Collections.Generic.List<ItemUnit> goods,
            Boolean disabled,
            PackageType type
        )
        {
            this.Name = name;
        	this.UpdatedAt = updatedAt;
        	this.StoreID = storeID;
        	this.AnchorCost = anchorCost;
        	this.Public = @public;
        	this.Stores = stores;
        	this.Id = id;
        	this.Meta = meta;
        	this.AnchorCurrency = anchorCurrency;
        	this.Deliveries = deliveries;
        	this.Goods = goods;
        	this.Disabled = disabled;
        	this.Type = type;
        }
        
        /// <summary>
        /// Copies ten fields into a new PackageContentStruct. UpdatedAt, Stores and Id are not part
        /// of it, and the collections are shared with this instance.
        /// </summary>
        public PackageContent ToPackageContent()
        {
            return new PackageContentStruct() { Name = Name, StoreID = StoreID, AnchorCost = AnchorCost, Public = Public, Meta = Meta, AnchorCurrency = AnchorCurrency, Deliveries = Deliveries, Goods = Goods, Disabled = Disabled, Type = Type };
        }
        
        /// <summary>
        /// Overwrites the same ten fields from value, so the collections become value's objects.
        /// UpdatedAt, Stores and Id keep their current values.
        /// </summary>
        public void LoadPackageContent(PackageContent value)
        {
            this.Name = value.Name;
            this.StoreID = value.StoreID;
            this.AnchorCost = value.AnchorCost;
            this.Public = value.Public;
            this.Meta = value.Meta;
            this.AnchorCurrency = value.AnchorCurrency;
            this.Deliveries = value.Deliveries;
            this.Goods = value.Goods;
            this.Disabled = value.Disabled;
            this.Type = value.Type;
        }
    }
}
