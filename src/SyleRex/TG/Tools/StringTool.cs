/*
 * Builds strings for random text, padding, joins, formats, file paths and URLs. Most methods reuse
 * one per-thread StringBuilder, clearing it with Length = 0 before use and returning a new string
 * from it. GetValidJsonDataPath rewrites bracket-quoted path segments into dot notation with a
 * regex. CombinePath defers to Path.Combine.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace SyleRex.TG.Tools
{
	public static class StringTool
	{
		public const string DateFormat = "yyyy-MM-dd";

		public const string TimeFormat = "HH:mm:ss.fffffffzzz";
		public const string TimeShortFormat = "HH:mm:ss.fff";

		public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";
		public const string DateTimeShortFormat = "yyyy-MM-dd HH:mm:ss";
		public const string DateTimeWithTimezoneShortFormat = "yyyy-MM-ddTHH:mm:sszzz";

		private const char URL_SEPARATOR = '/';
		private const string CharsPool = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		/// <summary>
		/// Every method clears this buffer first, so calls are not reentrant: an argument whose
		/// ToString calls back into this class corrupts the result. Each thread has its own (the
		/// SDK logs from its background saves too).
		/// </summary>
		[System.ThreadStatic] private static StringBuilder threadBuilder;
		/// <summary>
		/// Created lazily because a ThreadStatic field initializer would run on only one thread,
		/// leaving the field null on the others.
		/// </summary>
		private static StringBuilder stringBuilder => threadBuilder ??= new StringBuilder();

		/// <summary>
		/// Matches an opening bracket and quote with any whitespace around them, as in a[ 'b'].
		/// </summary>
		private static readonly Regex replacerPath = new Regex(@"\s*" + Regex.Escape(@"['") + @"\s*");
		
		/// <summary>
		/// Each character is picked from the 62 letters and digits via RandomTool; a length of zero
		/// or less gives an empty string.
		/// </summary>
		public static string Random(int length)
		{
			stringBuilder.Length = 0;
			for (int i = 0; i < length; ++i)
				stringBuilder.Append(CharsPool[RandomTool.Integer(CharsPool.Length)]);
			return stringBuilder.ToString();
		}

		public static string GetSpace(int length)
		{
			stringBuilder.Length = 0;
			for (int i = 0; i < length; i++)
				stringBuilder.Append(' ');
			return stringBuilder.ToString();
		}

		public static string GetValidJsonDataPath(string path)
		{
			Match match = replacerPath.Match(path);
			// Match positions refer to the original string, so indexDelta tracks how far earlier
			// edits have shifted the text: a match at the start only removes its length, and any
			// other match is replaced by one dot.
			int indexDelta = 0;
			while (match.Success)
			{
				path = path.Remove(match.Groups[0].Index - indexDelta, match.Groups[0].Length);

				if (match.Groups[0].Index == 0)
				{
					indexDelta += match.Groups[0].Length;
					match = match.NextMatch();
				}
				else
				{
					path = path.Insert(match.Groups[0].Index - indexDelta, ".");
					indexDelta += match.Groups[0].Length - 1;
					match = match.NextMatch();
				}
			}

			// Strips leftover quotes and brackets, so a['b'], which the loop turns into a.b'],
			// ends as a.b.
			return path.Replace(".[", "[").Replace("['", string.Empty).Replace("']", string.Empty);
		}

		public static string Concat(params object[] objects)
		{
			stringBuilder.Length = 0;
			for (int i = 0; i < objects.Length; ++i)
				stringBuilder.Append(objects[i]);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Zero objects give an empty string and one gives its ToString; otherwise Path.Combine is
		/// applied pairwise, so a rooted later segment discards everything before it.
		/// </summary>
		public static string CombinePath(params object[] objects)
		{
			switch (objects.Length)
			{
				case 0:
					return string.Empty;
				case 1:
					return objects[0].ToString();
				default:
					string path = objects[0].ToString();
					for (int i = 1; i < objects.Length; i++)
					{
						path = Path.Combine(path, objects[i].ToString());
					}
					return path;
			}
		}

		/// <summary>
		/// Slashes are trimmed from both ends of each part and empty parts are skipped, so
		/// ("/api/", "v1", "") gives "api/v1".
		/// </summary>
		public static string CombineUrl(params string[] objects)
		{
			if (objects.Length == 0)
			{
				return string.Empty;
			}

			stringBuilder.Length = 0;

			for (int i = 0; i < objects.Length; i++)
			{
				string part = objects[i].Trim(URL_SEPARATOR);
				if (part.Length > 0)
				{
					if (stringBuilder.Length > 0)
						stringBuilder.Append(URL_SEPARATOR);
					stringBuilder.Append(part);
				}
			}

			return stringBuilder.ToString();
		}

		public static string Join(string separator, string[] objects)
		{
			return Join(separator, new List<string>(objects));
		}

		/// <summary>
		/// An empty list gives an empty string; separators go only between items.
		/// </summary>
		public static string Join(string separator, List<string> objects)
		{
			stringBuilder.Length = 0;
			if (objects.Count > 0)
				stringBuilder.Append(objects[0]);

			for (int i = 1; i < objects.Count; ++i)
			{
				stringBuilder.Append(separator);
				stringBuilder.Append(objects[i]);
			}

			return stringBuilder.ToString();
		}

		public static string Join(string separator, params object[] objects)
		{
			stringBuilder.Length = 0;
			if (objects.Length > 0)
				stringBuilder.Append(objects[0]);

			for (int i = 1; i < objects.Length; ++i)
			{
				stringBuilder.Append(separator);
				stringBuilder.Append(objects[i]);
			}

			return stringBuilder.ToString();
		}

		public static string Format(string format, params object[] objects)
		{
			stringBuilder.Length = 0;
			stringBuilder.AppendFormat(format, objects);
			return stringBuilder.ToString();
		}
	}
}
