using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;

namespace SyleRex.TG.Extensions
{
	public static class JsonExtensions
	{
		public static JObject Impose(this JObject to, JObject from)
		{
			foreach (var fromPair in from)
			{
				to[fromPair.Key] = fromPair.Value;
			}

			return to;
		}

		public static void DeepImpose(this JObject to, JObject from)
		{
			foreach (var fromPair in from)
			{
				// Only recurses where both sides hold objects; a non-object on either side
				// replaces the target value, and an array is replaced whole, not merged.
				if (to[fromPair.Key] != null && to[fromPair.Key] is JObject && fromPair.Value is JObject)
				{
					DeepImpose(to[fromPair.Key] as JObject, fromPair.Value as JObject);
				}
				else
				{
					to[fromPair.Key] = fromPair.Value;
				}
			}
		}

		/// <summary>
		/// Creates a new json object with fields removed from jObject. The fields set in dict determine which fields would be moved to a new object.
		/// If fields don't exist in jObject they are skipped
		/// </summary>
		public static JObject RemoveAndGetFields(this JObject jObject, Dictionary<string, object> fields)
		{
			// A null value in fields marks a leaf to move, and a nested dictionary means recurse.
			// For example, {"a": null, "b": {"c": null}} moves a and b.c.
			var objectToReturn = new JObject();

			if (jObject == null)
			{
				return objectToReturn;
			}

			foreach (var field in fields)
			{
				if (jObject[field.Key] == null)
				{
					continue;
				}

				if (field.Value == null)
				{
					// field is leaf
					objectToReturn.Add(field.Key, jObject[field.Key]);
					jObject.Remove(field.Key);
				}
				else if (jObject[field.Key] is JArray)
				{
					// copy array reference and remove the array from passed json
					objectToReturn.Add(field.Key, jObject[field.Key]);
					jObject.Remove(field.Key);
				}
				else if (field.Value is Dictionary<string, object> dict)
				{
					var innerObj = RemoveAndGetFields(jObject[field.Key] as JObject, dict);
					// Nested objects that give up no fields are left out, so the result never has
					// empty objects.
					if (innerObj.HasValues)
					{
						objectToReturn.Add(field.Key, innerObj);
					}
				}
				else
				{
					TGDebug.LowLevel.LogWarning("JsonExtentions:: Type mismatch. " + field.Key + " is not Dictionary<string, object>;");
				}
			}

			return objectToReturn;
		}
	}
}
