/*
 * Adds copy methods to the boolean, datetime and double trait classes. Each To method builds a new
 * struct from this instance's fields, and each Load method overwrites this instance's fields from
 * any object implementing the matching interface. Converting to TraitBase keeps only Name and
 * drops Value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



namespace Net.Sylerex.Services.Common.Traits
{
    public partial class TraitBooleanStruct : TraitBoolean, TraitBase
    {
        public TraitBase ToTraitBase()

        {

            return new TraitBaseStruct()
            {
                Name = Name
            };
        }
        /// <summary>
        /// A null value throws NullReferenceException when its Name is read, and this instance is
        /// left unchanged.
        /// </summary>
        public void LoadTraitBase(TraitBase value)

        {

            Name = value.Name;
        }
        /// <summary>
        /// The copy shares nothing mutable with this instance, since Value is a bool and Name is an
        /// immutable string.
        /// </summary>
        public TraitBoolean ToTraitBoolean()

        {

            return new TraitBooleanStruct()
            {
                Value = Value,
                Name = Name
            };
        }
        public void LoadTraitBoolean(TraitBoolean value)

        {

            // Value is assigned before Name. If value is null, reading value.Value throws before
            // either field changes.
            Value = value.Value;

            Name = value.Name;
        }
    }

}






namespace Net.Sylerex.Services.Common.Traits
{
    public partial class TraitDatetimeStruct : TraitDatetime, TraitBase
    {
        public TraitBase ToTraitBase()

        {

            return new TraitBaseStruct()
            {
                Name = Name
            };
        }
        public void LoadTraitBase(TraitBase value)

        {

            Name = value.Name;
        }
        public TraitDatetime ToTraitDatetime()

        {

            // DateTime is a value type, so the copy keeps the same ticks and Kind, and the class
            // converter writes it in the same format.
            return new TraitDatetimeStruct()
            {
                Value = Value,

                Name = Name
            };
        }
        public void LoadTraitDatetime(TraitDatetime value)

        {

            Value = value.Value;


            Name = value.Name;
        }
    }

}






namespace Net.Sylerex.Services.Common.Traits
{
    public partial class TraitDoubleStruct : TraitDouble, TraitBase
    {
        public TraitBase ToTraitBase()

        {

            return new TraitBaseStruct()
            {
                Name = Name
            };
        }
        public void LoadTraitBase(TraitBase value)

        {

            Name = value.Name;
        }
        public TraitDouble ToTraitDouble()

        {

            // Returns an independent TraitDoubleStruct with equal Value and Name, the same result
            // as round-tripping through the class converter.
            return new TraitDoubleStruct()
            {
                Value = Value,

                Name = Name
            };
        }
        public void LoadTraitDouble(TraitDouble value)

        {

            Value = value.Value;


            Name = value.Name;
        }
    }

}
