/*
 * Represents an analytics event as a set of named columns, built on VortexEvent. It has one setter
 * per value type, and each setter skips absent values instead of writing nulls. SetValue maps a
 * typed variable onto those setters. DynamicTraits lists the trait-to-column pairs that the
 * controller may fill in on a later send attempt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.General;

namespace SyleRex.TG.Mediator.Analytics
{
    public class AnalyticsEvent : VortexEvent
    {
        private const string EVENT_ID = "event_id";
        /// <summary>
        /// Filled by the controller with the traits whose columns may be filled on a retry.
        /// </summary>
        public List<AnalyticsEventTraitData> DynamicTraits = new List<AnalyticsEventTraitData>();

        public AnalyticsEvent() { }

        public AnalyticsEvent(int id)
        {
            // The id is stored under the event_id column like any other value, and SetEventId
            // later overwrites it.
            SetValue(EVENT_ID, id);
        }

        public void SetEventId(int id)
        {
            SetValue(EVENT_ID, id);
        }

        public void SetValue(string columnName, AbstractVariable variable)
        {
            // A variable without a value writes nothing, so the column stays absent rather than
            // null. A null variable itself throws here.
            if (!variable.HasValue)
            {
                return;
            }
            
            switch (variable.Type)
            {
                case VariableType.Int:
                    SetIntAttribute(columnName, ((Int64Variable) variable).Value);
                    break;
                case VariableType.Double:
                    SetDoubleAttribute(columnName, ((Float64Variable) variable).Value);
                    break;
                case VariableType.String:
                    SetStringAttribute(columnName, ((StringVariable) variable).Value);
                    break;
                case VariableType.Boolean:
                    // On this path booleans are written as 1 or 0, not as true or false.
                    SetBoolAsIntAttribute(columnName, ((BoolVariable) variable).Value);
                    break;
                case VariableType.DateTime:
                    SetDateTimeAttribute(columnName, ((DateTimeVariable) variable).Value);
                    break;
                default:
                    // Any type not listed throws, so a new VariableType needs a case here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SetIntAttribute(string columnName, long? value)
        {
            // Null means absent: the column is left untouched and keeps any earlier value.
            if (!value.HasValue)
            {
                return;
            }

            SetValue(columnName, value);
        }

        public void SetDoubleAttribute(string columnName, double? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            SetValue(columnName, value);
        }

        public void SetBoolAsIntAttribute(string columnName, bool? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            // true is stored as 1 and false as 0.
            SetValue(columnName, value.Value ? 1 : 0);
        }
        
        public void SetBoolAttribute(string columnName, bool? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            SetValue(columnName, value.Value);
        }

        public void SetStringAttribute(string columnName, string value)
        {
            if (value == null)
            {
                return;
            }

            SetValue(columnName, value);
        }

        public void SetDateTimeAttribute(string columnName, DateTime? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            // Written as text with seven fractional-second digits and an hours:minutes offset,
            // using the invariant culture.
            string formattedValue = value.Value.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture);
            SetValue(columnName, formattedValue);
        }

        public T GetAttribute<T>(string attribute)
        {
            // A missing column gives default(T), e.g. 0 for int; otherwise the token is converted
            // to T.
            var token = GetValue(attribute);
            if (token == null)
            {
                return default(T);
            }
            
            return token.Value<T>();
        }
    }
}
