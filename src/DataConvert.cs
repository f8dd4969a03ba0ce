/*
 * Reads the integers of a text map; any character that is not part of a number separates them.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class DataConvert {
	public static int[] GetIntArray(string text) {
		List<int> values = new List<int>();
		foreach (Match match in Regex.Matches(text ?? string.Empty, @"-?\d+")) {
			values.Add(int.Parse(match.Value));
		}
		return values.ToArray();
	}
}
