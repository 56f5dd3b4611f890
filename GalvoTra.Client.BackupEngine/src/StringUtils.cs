/*
 * Turns null, empty or whitespace-only text into null and trims any other text.
 */
namespace GalvoTra.Client.BackupEngine;

internal static class StringUtils
{
	public static string TrimAll(this string text)
	{
		if (string.IsNullOrWhiteSpace(text))
			return null;
		return text.Trim();
	}
}
