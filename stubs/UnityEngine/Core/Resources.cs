// Engine stand-in: Unity's Resources -- registered prefabs, files under the game's Resources folder,
// and blank placeholders for art (textures, fonts, sounds), as the folder's name tells.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public static class Resources
	{
		// The game's Resources folder; the build copies src/Resources next to the program.
		static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if(string.IsNullOrEmpty(path))
				return null;
			Object asset = Host.LoadAsset(path);
			if(asset != null)
				return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			if(Directory.Exists(dir))
			{
				string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
				if(file != null)
				{
					TextAsset text = new TextAsset(File.ReadAllText(file));
					text.name = Path.GetFileName(path);
					return systemTypeInstance.IsInstanceOfType(text) ? text : null;
				}
			}
			// If no registered asset or file matches, this returns a cached blank font, sound,
			// material or 64x64 texture, where Unity's Resources.Load returns null; prefab and
			// data folders and GameObject or TextAsset requests still get null.
			return Placeholder(path, systemTypeInstance);
		}

		static Object Placeholder(string path, Type type)
		{
			string folder = path.Split('/')[0].ToLowerInvariant();
			Object blank;
			if(placeholders.TryGetValue(path, out blank))
				return type.IsInstanceOfType(blank) ? blank : null;
			if(type == typeof(Font) || folder.StartsWith("font"))
				blank = new Font();
			else if(type == typeof(AudioClip) || folder.StartsWith("audio") || folder.StartsWith("sound") || folder.StartsWith("music"))
				blank = new AudioClip();
			else if(type == typeof(Material) || folder.StartsWith("material"))
				blank = new Material();
			else if(folder.StartsWith("prefab") || folder.StartsWith("data") || type == typeof(GameObject) || type == typeof(TextAsset))
				return null;
			else
				blank = new Texture2D(64, 64);
			blank.name = path.Split('/').Last();
			placeholders[path] = blank;
			return type.IsInstanceOfType(blank) ? blank : null;
		}
	}
}
