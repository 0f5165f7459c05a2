/*
 * Internal null-checking helpers: one turns a string into a Uri for override help URLs, the other
 * wraps a dictionary read-only for MessageRegister.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Nornevik.Util;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	static class Extensions
	{
		public static Uri ToUri(this string value)
		{
			if (value == null)
				throw Error.ArgumentNull(nameof(value));

			// new Uri throws UriFormatException for relative or malformed text.
			return new Uri(value);
		}

		public static
		ReadOnlyDictionary<TKey, TValue>
		ToReadOnlyDictionary<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
				throw Error.ArgumentNull(nameof(dictionary));

			// Wraps rather than copies, so source changes show through.
			return new ReadOnlyDictionary<TKey, TValue>(dictionary);
		}
	}
}
