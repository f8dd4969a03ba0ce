/*
 * Arrays in PlayerPrefs, stored as one string under exactly the key given. Ints are separated by
 * commas, bools are a string of 0 and 1, strings are each written as length, colon, text. A
 * missing key gives an empty array.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX {
	public static void SetIntArray(string key, int[] values) {
		PlayerPrefs.SetString(key, string.Join(",", values));
	}

	public static int[] GetIntArray(string key) {
		return DataConvert.GetIntArray(PlayerPrefs.GetString(key, string.Empty));
	}

	public static void SetBoolArray(string key, bool[] values) {
		StringBuilder data = new StringBuilder(values.Length);
		foreach (bool value in values) {
			data.Append(value ? '1' : '0');
		}
		PlayerPrefs.SetString(key, data.ToString());
	}

	public static bool[] GetBoolArray(string key) {
		string data = PlayerPrefs.GetString(key, string.Empty);
		bool[] values = new bool[data.Length];
		for (int i = 0; i < data.Length; i++) {
			values[i] = data[i] == '1';
		}
		return values;
	}

	public static void SetStringArray(string key, string[] values) {
		StringBuilder data = new StringBuilder();
		foreach (string value in values) {
			string text = value ?? string.Empty;
			data.Append(text.Length).Append(':').Append(text);
		}
		PlayerPrefs.SetString(key, data.ToString());
	}

	public static string[] GetStringArray(string key) {
		string data = PlayerPrefs.GetString(key, string.Empty);
		List<string> values = new List<string>();
		int index = 0;
		while (index < data.Length) {
			int colon = data.IndexOf(':', index);
			int length = int.Parse(data.Substring(index, colon - index));
			values.Add(data.Substring(colon + 1, length));
			index = colon + 1 + length;
		}
		return values.ToArray();
	}
}
