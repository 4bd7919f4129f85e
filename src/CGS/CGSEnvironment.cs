using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CGS
{
	/// <summary>Holds the GUI stylesheets loaded from the streaming assets folder, by file name.</summary>
	public class CGSEnvironment
	{
		public static readonly CGSEnvironment Instance = new CGSEnvironment();

		readonly Dictionary<string, string> stylesheets = new Dictionary<string, string>();

		/// <summary>Reads the stylesheet once; a missing file is reported and skipped.</summary>
		public void LoadStreamedStylesheet(string fileName)
		{
			if (stylesheets.ContainsKey(fileName))
				return;
			string path = Path.Combine(Application.streamingAssetsPath, fileName);
			if (!File.Exists(path))
			{
				Debug.LogWarning("Stylesheet " + path + " not found");
				return;
			}
			stylesheets[fileName] = File.ReadAllText(path);
		}
	}
}
