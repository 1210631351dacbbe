/*
 * Converts the system and user trait variables held by an ITraitsHolder into the list of typed
 * traits that a matchmaking join sends.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Common.Traits;
using Net.Sylerex.Services.Rush;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;

namespace SyleRex.TG.Mediator.Rush
{
	public class TraitsGetter
	{
		private readonly ITraitsHolder traitsHolder;

		public TraitsGetter(ITraitsHolder traitsHolder)
		{
			this.traitsHolder = traitsHolder;
		}
		
		public UserTraits GetUserTraits()
		{
			var userTraits = new UserTraits();
			
			// System traits are appended before user traits into one list, so a name present in
			// both yields two entries.
			ConvertToTraits(traitsHolder.GetSystemTraits(), userTraits.Traits);
			ConvertToTraits(traitsHolder.GetUserTraits(), userTraits.Traits);

			return userTraits;
		}
		
		private void ConvertToTraits(Dictionary<string, AbstractVariable> traits, List<Trait> results)
		{
			foreach (var trait in traits)
			{
				var convertedValue = ConvertToTraits(trait.Key, trait.Value);
				if (convertedValue != null)
					results.Add(convertedValue);
			}
		}
		
		private Trait ConvertToTraits(string traitName, AbstractVariable variable)
		{
			// Variables without a value are skipped by returning null, which the caller filters
			// out.
			if (!variable.HasValue) return null;

			switch (variable.Type)
			{
				case VariableType.Int:
					// The stored 64-bit value is narrowed to int by an explicit cast for the int
					// trait.
					var int32 = (int) ((Int64Variable) variable).Value.Value;
					return new Trait.Ti(new TraitIntStruct(int32, traitName));

				case VariableType.Double:
					var doubleValue = ((Float64Variable) variable).Value.Value;
					return new Trait.Td(new TraitDoubleStruct(doubleValue, traitName));

				case VariableType.String:
					// Unlike the other cases, the string variable's Value is used directly, with
					// no nested Value.
					var stringValue = ((StringVariable) variable).Value;
					return new Trait.Ts(new TraitStringStruct(stringValue, traitName));
                                        
                case VariableType.Boolean:
					var boolean = ((BoolVariable) variable).Value.Value;
					return new Trait.Tb(new TraitBooleanStruct(boolean, traitName));

                case VariableType.DateTime:
			
                        var dateTime = ((DateTimeVariable) variable).Value.Value;        
                        return new Trait.Tt(new TraitDatetimeStruct(dateTime, traitName));

                default:
					// Any variable type outside the five handled ones throws, which aborts
					// building the whole traits list.
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
