// Stand-in for UnityEngine.Resources and TextAsset: files in every Resources folder below the project folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(byte[] bytes) { this.bytes = bytes; }
		public byte[] bytes { get; private set; }
		public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
	}

	public static class Resources
	{
		public static Func<string, Type, Object> placeholderFactory;
		static Dictionary<string, List<string>> sIndex;
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		static readonly HashSet<string> sData = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".txt", ".xml", ".bytes", ".json", ".csv" };

		static Dictionary<string, List<string>> Index()
		{
			if (sIndex != null) return sIndex;
			sIndex = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			foreach (string dir in Directory.GetDirectories(Application.projectFolder, "Resources", SearchOption.AllDirectories))
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				{
					string rel = Path.GetRelativePath(dir, file).Replace('\\', '/');
					string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					if (!sIndex.TryGetValue(key, out var list)) sIndex[key] = list = new List<string>();
					list.Add(file);
				}
			return sIndex;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			if (Index().TryGetValue(path, out var files))
				foreach (string file in files)
				{
					string ext = Path.GetExtension(file);
					if (ext.Equals(".mat", StringComparison.OrdinalIgnoreCase))
					{
						// A material file stands for its art: the blank placeholder, found by untyped loads too.
						if (type.IsAssignableFrom(typeof(Material)) && placeholderFactory != null) return Placeholder(path, typeof(Material));
						continue;
					}
					bool prefab = ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase);
					if (!(prefab ? type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type) : sData.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))) continue;
					if (!sCache.TryGetValue(file, out Object asset))
					{
						asset = prefab ? Prefab.Load(file) : new TextAsset(File.ReadAllBytes(file));
						asset.name = Path.GetFileNameWithoutExtension(file);
						sCache[file] = asset;
					}
					return asset is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : asset;
				}
			if (type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type) || placeholderFactory == null) return null;
			return Placeholder(path, type);
		}

		static Object Placeholder(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (!sCache.TryGetValue(key, out Object p)) sCache[key] = p = placeholderFactory(path, type);
			return p;
		}

		internal static void Reset()
		{
			sIndex = null;
			sCache.Clear();
		}
	}
}
