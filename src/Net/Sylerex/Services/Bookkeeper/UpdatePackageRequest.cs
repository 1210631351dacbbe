/*
 * Holds the data for updating a package: eleven settable properties declared with new, the three
 * static type-name strings, and conversion to and from a PackageContent value. The parameterless
 * constructor creates the four collections empty, while the full constructor keeps the caller's
 * references as given. ToPackageContent and LoadPackageContent move the content properties between
 * this request and a PackageContent, leaving Id out in both directions, so Id is set only by a
 * constructor or its setter.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [ JsonConverter(typeof(UpdatePackageRequest_JsonNetConverter)) ]
    public class UpdatePackageRequest : PackageContent, IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "UpdatePackageRequest";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UpdatePackageRequest";

        /// <summary>
        /// Collections start empty rather than null so the converter's loops can enumerate them;
        /// Name, Id and the other non-collection properties keep their type defaults.
        /// </summary>
        public UpdatePackageRequest ()
        {
            StoreID = new Dictionary<Store, string>();
            Meta = new Dictionary<string, string>();
            Deliveries = new List<Delivery>();
            Goods = new List<ItemUnit>();
        }

        public UpdatePackageRequest (string name, Dictionary<Store, string> storeID, int anchorCost, bool @public, PackageID id, Dictionary<string, string> meta, StoreCurrency anchorCurrency, List<Delivery> deliveries, List<ItemUnit> goods, bool disabled, PackageType type)
        {
            Name = name;
            StoreID = storeID;
            AnchorCost = anchorCost;
            Public = @public;
            Id = id;
            Meta = meta;
            AnchorCurrency = anchorCurrency;
            Deliveries = deliveries;
            Goods = goods;
            Disabled = disabled;
            Type = type;
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }
        
        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        /// <summary>
        /// The new modifier declares these as hiding, rather than overriding, any same-named
        /// inherited member.
        /// </summary>
        new public string Name { get; set; }
        new public Dictionary<Store, string> StoreID { get; set; }
        new public int AnchorCost { get; set; }
        new public bool Public { get; set; }
        new public PackageID Id { get; set; }
        new public Dictionary<string, string> Meta { get; set; }
        new public StoreCurrency AnchorCurrency { get; set; }
        new public List<Delivery> Deliveries { get; set; }
        new public List<ItemUnit> Goods { get; set; }
        new public bool Disabled { get; set; }
        new public PackageType Type { get; set; }

        /// <summary>
        /// Builds a PackageContentStruct from the current property values, setting every content
        /// property but Id.
        /// </summary>
        new public PackageContent ToPackageContent()
        {
            return new PackageContentStruct() { Name = Name, StoreID = StoreID, AnchorCost = AnchorCost, Public = Public, Meta = Meta, AnchorCurrency = AnchorCurrency, Deliveries = Deliveries, Goods = Goods, Disabled = Disabled, Type = Type };
        }

        /// <summary>
        /// Reads every content property from value except Id, which keeps its current setting; a
        /// null value throws at its first member access.
        /// </summary>
        new public void LoadPackageContent(PackageContent value)
        {
            Name = value.Name;
            StoreID = value.StoreID;
            AnchorCost = value.AnchorCost;
            Public = value.Public;
            Meta = value.Meta;
            AnchorCurrency = value.AnchorCurrency;
            Deliveries = value.Deliveries;
            Goods = value.Goods;
            Disabled = value.Disabled;
            Type = value.Type;
        }
    }
}
