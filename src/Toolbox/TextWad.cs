/*
 * Packs named texts into one string and unpacks them. The layout is a version stamp, the entry
 * count, then a name, text and checksum for each entry, with the separator after every field.
 * CreateWad returns null if any text contains the separator. ParseWad splits on the separator and
 * returns null on any checksum mismatch. Its result adds "version" and "count" entries alongside
 * the texts. Both sides must use the same separator and checksum function.
 */
#define ENABLED
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace Toolbox
{
	public static class TextWad
	{
		static readonly string DefaultSeparator = "\n####\n";

		public class CreateWadOutput
		{
			public string version;
			public string wad;
		}

		public delegate uint ChecksumFunc(string text);

		public static CreateWadOutput CreateWad(
			TextAsset[] textAssets, string separator = null, ChecksumFunc checksumFunc = null)
		{
			var dic = new Dictionary<string, string>(textAssets.Length);
			foreach (var textAsset in textAssets)
			{
				// Dictionary.Add throws ArgumentException if two assets share a name.
				dic.Add(textAsset.name, textAsset.text);
			}
			return CreateWad(dic, separator, checksumFunc);
		}

		public static CreateWadOutput CreateWad(
			Dictionary<string, string> dic, string separator = null, ChecksumFunc checksumFunc = null)
		{
			if (null == separator)
				separator = DefaultSeparator;
			if (null == checksumFunc)
				checksumFunc = DefaultChecksumFunc;
			int count = dic.Count;
			var dt = System.DateTime.Now;
			// Two digits each for year minus 2000, month, day, hour and minute, giving a ten-digit
			// stamp.
			string version = string.Format("{0:00}{1:00}{2:00}{3:00}{4:00}",
				dt.Year - 2000, dt.Month, dt.Day, dt.Hour, dt.Minute);
			var sb = new StringBuilder();
			sb.Append(version);
			sb.Append(separator);
			sb.Append(count);
			sb.Append(separator);
			foreach (var it in dic)
			{
				string name = it.Key;
				string text = it.Value;
				// Only the texts are searched for the separator. Names are written without this
				// check.
				if (text.IndexOf(separator) >= 0)
				{
					// error: text has embedded delimiter
					return null;
				}
				var checksum = checksumFunc(text);
				sb.Append(name);
				sb.Append(separator);
				sb.Append(text);
				sb.Append(separator);
				sb.Append(checksum);
				sb.Append(separator);
			}
			return new CreateWadOutput() { version = version, wad = sb.ToString() };
		}

		public static Dictionary<string, string> ParseWad(string wad, string separator = null, ChecksumFunc checksumFunc = null)
		{
			if (null == separator)
				separator = DefaultSeparator;
			if (null == checksumFunc)
				checksumFunc = DefaultChecksumFunc;

			// Every field ends with a separator, so the split leaves a final empty element, which
			// the loop never reads.
			var split = wad.Split(new string[] { separator }, System.StringSplitOptions.None);
			int splitIndex = 0;
			string version = split[splitIndex++];
			// int.Parse and uint.Parse throw on malformed numbers. Too few fields throws
			// IndexOutOfRangeException rather than returning null.
			int count = int.Parse(split[splitIndex++]);
			var dic = new Dictionary<string, string>(count + 1);
			// These two keys go in first, so an entry named "version" or "count" makes the later
			// Add throw.
			dic.Add("version", version);
			dic.Add("count", count.ToString());
			for (int i = 0; i < count; ++i)
			{
				var name = split[splitIndex++];
				var text = split[splitIndex++];
				uint checksum = uint.Parse(split[splitIndex++]);
				if (checksum != checksumFunc(text))
				{
					// error: checksum mismatch
					return null;
				}
				dic.Add(name, text);
			}
			return dic;
		}

		static uint DefaultChecksumFunc(string text)
		{
			uint p0 = 0x05;
			uint p1 = 0x07;
			uint p2 = 0x0B;
			uint p3 = 0x0D;
			return Checksum(text, p0, p1, p2, p3);
		}

		static uint Checksum(string text, uint p0, uint p1, uint p2, uint p3)
		{
			var array = text.ToCharArray();
			uint len = (uint)array.Length;
			// Starts from length times p0. Each character adds (code mod p1 + p2) times (position
			// mod p2 + p1), and the sum is multiplied by p3. For "A" with the defaults: 1*5 = 5,
			// then (65 mod 7 + 11)*(0 + 7) = 91, giving 96, and 96*13 = 1248. Empty text gives 0.
			uint hash = len * p0;
			for (uint i = 0; i < len; ++i)
			{
				uint elem = (uint)array[i];
				uint hi = (elem % p1 + p2) * (i % p2 + p1);
				hash += hi;
			}
			// In an unchecked context, uint arithmetic here wraps modulo 2^32 instead of throwing.
			hash *= p3;
			return hash;
		}
	}
}
