/*
 * Cuts text longer than maxLength and appends "..."; null or empty input returns unchanged.
 */
using UnityEngine;

public static class TrimStringManager
{
	public static string TrimString(string value, int maxLength) {
		if (string.IsNullOrEmpty (value))
			return value;

		return value.Length <= maxLength ? value : value.Substring(0, maxLength) + "...";
	}
}
