// Stand-in for Unity's prefab assets and instantiation: reads the XML prefab files, clones hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
	internal static class Prefab
	{
		const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		internal static GameObject Load(string file)
		{
			var binds = new List<KeyValuePair<Component, XElement>>();
			GameObject root = Build(XDocument.Load(file).Root, null, binds);
			foreach (var b in binds)
				foreach (XAttribute a in b.Value.Attributes())
				{
					object o = b.Key;
					string name = a.Name.LocalName;
					for (int dot; (dot = name.IndexOf('.')) > 0; name = name.Substring(dot + 1)) // a field of a [Serializable] class field: "slow.enabled"
						o = o.GetType().GetField(name.Substring(0, dot), All)?.GetValue(o) ?? throw new FormatException(file + ": no member " + a.Name);
					Type t = o.GetType();
					FieldInfo f = null;
					for (Type k = t; f == null && k != null; k = k.BaseType) f = k.GetField(name, All);
					PropertyInfo p = f == null ? t.GetProperty(name) : null;
					if (f == null && p?.SetMethod == null) throw new FormatException(file + ": " + t.Name + " has no member " + a.Name);
					Type vt = f?.FieldType ?? p.PropertyType;
					object v = Parse(a.Value, vt, root);
					if (f != null) f.SetValue(o, v); else p.SetValue(o, v);
				}
			return root;
		}

		static GameObject Build(XElement e, Transform parent, List<KeyValuePair<Component, XElement>> binds)
		{
			var go = new GameObject((string)e.Attribute("name") ?? "GameObject", true);
			Transform t = go.transform;
			if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
			go.tag = (string)e.Attribute("tag") ?? go.tag;
			string layer = (string)e.Attribute("layer");
			if (layer != null) go.layer = int.TryParse(layer, out int n) ? n : LayerMask.NameToLayer(layer);
			go.mActiveSelf = (string)e.Attribute("active") != "false";
			if (e.Attribute("position") != null) t.localPosition = (Vector3)Parse((string)e.Attribute("position"), typeof(Vector3), null);
			if (e.Attribute("rotation") != null) t.localRotation = Quaternion.Euler((Vector3)Parse((string)e.Attribute("rotation"), typeof(Vector3), null));
			if (e.Attribute("scale") != null) t.localScale = (Vector3)Parse((string)e.Attribute("scale"), typeof(Vector3), null);
			foreach (XElement c in e.Elements())
			{
				if (c.Name.LocalName == "GameObject") { Build(c, t, binds); continue; }
				Type type = FindType(c.Name.LocalName) ?? throw new FormatException("Unknown component type " + c.Name.LocalName);
				Component component = type == typeof(Transform) ? t : go.Attach(type);
				Defaults(component);
				binds.Add(new KeyValuePair<Component, XElement>(component, c));
			}
			return go;
		}

		// As Unity's serializer leaves it: no serialized array, list or [Serializable] class field of an asset is null.
		static void Defaults(Component c)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				Type ft = f.FieldType;
				if (f.GetValue(c) != null || typeof(Object).IsAssignableFrom(ft) || ft == typeof(string) || ft.IsValueType) continue;
				f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft, true));
			}
		}

		static Type FindType(string name)
		{
			if (sTypes.TryGetValue(name, out Type found)) return found;
			found = Type.GetType(name + ", Assembly-CSharp") ?? Type.GetType("UnityEngine." + name);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				found = found ?? a.GetType(name) ?? a.GetType("UnityEngine." + name);
			return sTypes[name] = found;
		}

		static object Parse(string s, Type t, GameObject root)
		{
			if (t == typeof(string)) return s;
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				string[] parts = s.Length == 0 ? new string[0] : s.Split(';');
				Array a = Array.CreateInstance(et, parts.Length);
				for (int i = 0; i < parts.Length; i++) a.SetValue(Parse(parts[i].Trim(), et, root), i);
				return t.IsArray ? a : Activator.CreateInstance(t, new object[] { a });
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (s.Length == 0) return null;
				if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), t);
				Transform tr = s == "." ? root.transform : root.transform.Find(s) ?? throw new FormatException("No object at path " + s);
				return t == typeof(GameObject) ? tr.gameObject : (object)tr.GetComponent(t);
			}
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(bool)) return s == "1" || bool.Parse(s);
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(s, t, Inv);
			string[] f = s.Split(',');
			ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == f.Length && c.GetParameters().All(p => p.ParameterType.IsPrimitive));
			if (ctor == null) throw new FormatException("Can't read '" + s + "' as " + t.Name);
			return ctor.Invoke(ctor.GetParameters().Select((p, i) => Convert.ChangeType(f[i].Trim(), p.ParameterType, Inv)).ToArray());
		}

		static bool Copyable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
		}

		static FieldInfo[] Fields(Type type)
		{
			if (sFields.TryGetValue(type, out FieldInfo[] fs)) return fs;
			bool native = type.Assembly == typeof(Object).Assembly;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (native || f.IsPublic || f.IsDefined(typeof(SerializeField))) && Copyable(f.FieldType)) list.Add(f);
			return sFields[type] = list.ToArray();
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (depth > 7) return null;
			if (v is Array a)
			{
				Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return c;
			}
			if (v is IList l)
			{
				var c = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) c.Add(Copy(e, map, depth + 1));
				return c;
			}
			object n = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, n, map, depth + 1);
			return n;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
		}

		internal static GameObject Clone(GameObject src, Dictionary<object, object> map)
		{
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneTree(src, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, mActiveSelf = src.mActiveSelf };
			Transform s = src.transform, t = go.transform;
			map[src] = go;
			map[s] = t;
			if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform) continue;
				Component n = go.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).mEnabled = b.mEnabled;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in s.mChildren) CloneTree(ch.gameObject, t, map, pairs);
			return go;
		}
	}
}
