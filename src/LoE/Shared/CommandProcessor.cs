using System;
using System.Globalization;

namespace LoE.Shared
{
	/// <summary>
	/// A chat command split into words: the command word ("/tele") and its arguments. The Process
	/// calls read the arguments in order like a cursor; a successful read moves past what it read,
	/// a failed one moves nothing, so the caller can try the same argument another way.
	/// </summary>
	public class CommandProcessor
	{
		public readonly string command;
		public readonly string[] args;
		int next;

		/// <summary>tokens[0] is the command word; the rest are its arguments.</summary>
		public CommandProcessor(string[] tokens)
		{
			command = tokens.Length > 0 ? tokens[0] : string.Empty;
			args = new string[Math.Max(0, tokens.Length - 1)];
			Array.Copy(tokens, 1, args, 0, args.Length);
		}

		/// <summary>The number of arguments, not counting the command word.</summary>
		public int Length { get { return args.Length; } }

		/// <summary>The next count arguments joined by spaces; count 0 takes all that remain.</summary>
		public bool Process(out string s, int count)
		{
			int left = args.Length - next;
			if (count == 0) count = left;
			s = null;
			if (left == 0 || count > left) return false;
			s = string.Join(" ", args, next, count);
			next += count;
			return true;
		}

		/// <summary>The next argument if it starts with prefix, without the prefix.</summary>
		public bool Process(out string s, char prefix)
		{
			s = null;
			if (next >= args.Length || args[next].Length == 0 || args[next][0] != prefix) return false;
			s = args[next++].Substring(1);
			return true;
		}

		/// <summary>The next argument as a number if it starts with prefix ("#5").</summary>
		public bool Process(out float f, char prefix)
		{
			f = 0;
			return Take(next < args.Length && args[next].Length > 0 && args[next][0] == prefix
				&& float.TryParse(args[next].Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out f));
		}

		/// <summary>The next argument as a number; text is that argument as typed, for the caller's message.</summary>
		public bool Process(out int i, out string text)
		{
			text = next < args.Length ? args[next] : string.Empty;
			return Process(out i);
		}

		public bool Process(out float f, out string text)
		{
			text = next < args.Length ? args[next] : string.Empty;
			return Process(out f);
		}

		public bool Process(out int i)
		{
			i = 0;
			return Take(next < args.Length && int.TryParse(args[next], NumberStyles.Integer, CultureInfo.InvariantCulture, out i));
		}

		public bool Process(out byte b)
		{
			b = 0;
			return Take(next < args.Length && byte.TryParse(args[next], NumberStyles.Integer, CultureInfo.InvariantCulture, out b));
		}

		public bool Process(out float f)
		{
			f = 0;
			return Take(next < args.Length && float.TryParse(args[next], NumberStyles.Float, CultureInfo.InvariantCulture, out f));
		}

		public bool Process(out bool b)
		{
			b = false;
			return Take(next < args.Length && bool.TryParse(args[next], out b));
		}

		/// <summary>Moves past the current argument when it was read.</summary>
		bool Take(bool read)
		{
			if (read) next++;
			return read;
		}
	}
}
