/*
 * Enum helpers: a CSS-style name for a member, and a test for values that are not one power-of-two
 * flag.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace ZenlaNia.Core.ContentManagement.Client.Helpers; 

public static class EnumExtensions {
	public static string ToCssString(this Enum val) {
		var attributes = (DescriptionAttribute[])val.GetType()
			.GetField(val.ToString())
			.GetCustomAttributes(typeof(DescriptionAttribute), false);
		// Without a Description, DarkBlue splits before each inner capital and becomes dark-blue.
		return attributes.Length > 0 ? attributes[0].Description : string.Join("-", Regex.Split(val.ToString(), "(?<!^)(?=[A-Z])")).ToLower();
	}

	public static bool HasMultipleFlags(this IConvertible enumValue) {
		// True when log2 of the value has a fraction: 6 gives about 2.58, so true; 4 gives 2, so
		// false.
		return !((Math.Log(enumValue.ToInt32(System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2) % 1) == 0d);
	}
}
