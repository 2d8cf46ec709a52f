// Stand-in for UnityEngine.PlayerPrefs: kept in a plain text file named by env var UNITY_PREFS_FILE (default "playerprefs.txt" in the current directory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// File format, one entry a line: KIND<TAB>KEY<TAB>VALUE, KIND being int, float or string;
	// in keys and strings a backslash, tab and newline are written \\, \t and \n.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> store;

		private static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PREFS_FILE");
				return string.IsNullOrEmpty(p) ? "playerprefs.txt" : p;
			}
		}

		private static Dictionary<string, object> Store
		{
			get
			{
				if (store == null) Reload();
				return store;
			}
		}

		// Host side: reads the file again (EngineHost.Reset does this too).
		public static void Reload()
		{
			store = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]);
				if (parts[0] == "int")
				{
					int i;
					if (int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) store[key] = i;
				}
				else if (parts[0] == "float")
				{
					float f;
					if (float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) store[key] = f;
				}
				else if (parts[0] == "string")
				{
					store[key] = Unescape(parts[2]);
				}
			}
		}

		// Forgets the loaded values; the next use reads the file.
		internal static void Unload()
		{
			store = null;
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in Store)
			{
				string kind, value;
				if (e.Value is int)
				{
					kind = "int";
					value = ((int)e.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (e.Value is float)
				{
					kind = "float";
					value = ((float)e.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					kind = "string";
					value = Escape((string)e.Value);
				}
				sb.Append(kind).Append('\t').Append(Escape(e.Key)).Append('\t').Append(value).Append('\n');
			}
			string path = FilePath;
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(path, sb.ToString());
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		}

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		// Every change is written at once, so the file always holds what the game saved.
		private static void Set(string key, object value)
		{
			Store[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Store.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
	}
}
