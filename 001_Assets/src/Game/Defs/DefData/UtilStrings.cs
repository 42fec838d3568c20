/*
 * Small string helpers: a null-safe trim, and escaping of ampersands and quotes into XML entities.
 */
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public static class UtilStrings
	{
		public static string TrimSpace(string untrimmed) {
			if (string.IsNullOrEmpty(untrimmed)) {
				return string.Empty;
			}
			return untrimmed.Trim();
		}

		public static string ReplaceUnsafeChars(string source) {
			// Ampersands are replaced first, so the entities added next are not escaped again.
			source = source.Replace("&", "&amp;");
			source = source.Replace("'", "&apos;");
			source = source.Replace("\"", "&quot;");
			return source;
		}
	}
}
