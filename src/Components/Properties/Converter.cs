/*
 * Turns a raw value, such as text from an input, into the CLR type named by a property's
 * ValueType, so the value can be stored in its declared type.
 */
using System;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Properties
{
    public static class Converter
    {
        public static object ConvertValue(this ComponentProperty property, object value)
        {
            // Null passes through unchanged whatever the ValueType.
            if (value is null)
            {
                return value;
            }

            // Blank or whitespace text becomes null for every non-string type, because Convert
            // would throw on it; for example, "" with Int32 yields null instead of a
            // FormatException. String keeps whitespace as it is.
            if (string.IsNullOrWhiteSpace(value.ToString()) && property.ValueType != PropertyValueType.String)
            {
                return null;
            }

            // Conversion errors are not caught: "abc" with Int32 throws FormatException, and 300
            // with Byte throws OverflowException. Object and any unlisted type return the value
            // unchanged.
            return property.ValueType switch
            {
                PropertyValueType.Int16 => Convert.ToInt16(value),
                PropertyValueType.Int32 => Convert.ToInt32(value),
                PropertyValueType.Int64 => Convert.ToInt64(value),
                PropertyValueType.String => Convert.ToString(value),
                PropertyValueType.Byte => Convert.ToByte(value),
                PropertyValueType.Boolean => Convert.ToBoolean(value),
                PropertyValueType.Object => value,
                PropertyValueType.SByte => Convert.ToSByte(value),
                PropertyValueType.Char => Convert.ToChar(value),
                PropertyValueType.Decimal => Convert.ToDecimal(value),
                PropertyValueType.Double => Convert.ToDouble(value),
                PropertyValueType.Single => Convert.ToSingle(value),
                PropertyValueType.UInt32 => Convert.ToUInt32(value),
                PropertyValueType.UInt64 => Convert.ToUInt64(value),
                PropertyValueType.UInt16 => Convert.ToUInt16(value),
                PropertyValueType.DateTime => Convert.ToDateTime(value),
                _ => value,
            };
        }
    }
}
