using System;
using System.Collections.Generic;
using UnityEngine;

namespace Toolbox
{
	/// <summary>
	/// The game's string table, read from the data text named "strings" (Data.GetText, so a
	/// downloaded wad wins over the bundled list). One string a line: key=value, split at the first
	/// '='; blank lines and lines starting with '#' are skipped; "\n" in a value is a line break.
	/// A key that is not in the table comes back as itself, so it shows on screen.
	/// </summary>
	public class Text
	{
		public static readonly string DataName = "strings";

		private static Text _instance;
		private static Data _source;
		private static bool _downloaded;

		/// <summary>
		/// Loads the table on first use once Data is up (and again if Data is replaced or a data
		/// download has come in since); until then every key comes back as itself.
		/// </summary>
		public static Text instance
		{
			get
			{
				bool downloaded = DataDownload.instance != null && DataDownload.instance.isValid;
				if (Data.instance != null && (_instance == null || _source != Data.instance || _downloaded != downloaded))
				{
					_source = Data.instance;
					_downloaded = downloaded;
					_instance = new Text(_source.GetText(DataName));
				}
				return _instance ?? _empty;
			}
		}

		private static readonly Text _empty = new Text(string.Empty);

		private Dictionary<string, string> _strings = new Dictionary<string, string>();

		private Text(string table)
		{
			if (table == null)
			{
				if (Data.instance != null)
				{
					Debug.LogWarning("No string table \"" + DataName + "\"");
				}
				return;
			}

			foreach (string rawLine in table.Split('\n'))
			{
				string line = rawLine.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				{
					continue;
				}

				int eq = line.IndexOf('=');
				if (eq <= 0)
				{
					Debug.LogWarning("String table line without key=value: " + line);
					continue;
				}

				string key = line.Substring(0, eq).Trim();
				string value = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
				_strings[key] = value;
			}
		}

		/// <summary>
		/// The string for key, formatted with args through string.Format when any are given.
		/// </summary>
		public static string Get(string key, params object[] args)
		{
			string s = instance.GetString(key);

			if (args != null && args.Length > 0)
			{
				try
				{
					s = string.Format(s, args);
				}
				catch (FormatException)
				{
					Debug.LogError("String \"" + key + "\" does not fit its " + args.Length + " argument(s): " + s);
				}
			}

			return s;
		}

		/// <summary>
		/// The string for key as it stands in the table; a missing key gives the key itself, a null
		/// or empty key gives an empty string.
		/// </summary>
		public string GetString(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}

			string s;
			if (_strings.TryGetValue(key, out s))
			{
				return s;
			}

			Debug.LogWarning("Missing string \"" + key + "\"");
			return key;
		}
	}
}
