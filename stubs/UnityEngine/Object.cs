// Stand-in for the Unity engine's Object base class (life, null-compare of destroyed objects, Destroy, Instantiate, Find); Unity is not available here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
		DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
	}

	public class Object
	{
		static int s_NextId;
		internal int m_InstanceID = ++s_NextId;
		internal static int NewInstanceId() { return ++s_NextId; }
		string m_Name = "";
		internal bool m_Destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }
		public HideFlags hideFlags { get; set; }
		internal bool IsAlive { get { return !m_Destroyed; } }

		public override int GetHashCode() { return m_InstanceID; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o == null) return false;
			return this == o;
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
			bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed; destroy its GameObject instead."); return; }
			Scene.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// In this stub, allowDestroyingAssets is ignored. Unity refuses to destroy an asset unless
		/// that flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed; destroy its GameObject instead."); return; }
			Scene.DestroyNow(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (!target) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.m_DontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, null, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Scene.Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { found.Add(go); continue; }
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
			}
			// As in Unity, the array is of the asked type, so "as Camera[]" works on it.
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}
	}

	// Copies objects for Instantiate: GameObject hierarchies with their components, or plain assets.
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
			if (srcGo == null)
			{
				Object copy = CloneAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(srcGo, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyComponent(p.Key, p.Value, map);
			clone.name = srcGo.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			Scene.Activate(clone);
			return original is Component ? map[original] : clone;
		}

		static Object CloneAsset(Object original)
		{
			if (original is Material) return new Material((Material)original);
			Texture2D tex = original as Texture2D;
			if (tex != null) { Texture2D t = new Texture2D(tex.width, tex.height, tex.format, tex.mipmapCount > 0); t.SetPixels32(tex.GetPixels32()); return t; }
			// Any other asset gets a shallow memberwise copy here, so reference-typed fields such
			// as lists and arrays stay shared with the original. Unity instead copies the asset's
			// serialized data into separate instances.
			MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			Object copy = (Object)mc.Invoke(original, null);
			copy.m_InstanceID = Object.NewInstanceId();
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform st = src.transform, t = go.transform;
			if (parent != null) t.AttachTo(parent);
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components.ToArray())
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = go.CreateComponent(c.GetType());
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in st.m_Children.ToArray())
				if (!child.m_Destroyed) CloneTree(child.gameObject, t, map, pairs);
			return go;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine"; }

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engine)
					{
						object ev = f.GetValue(src);
						if (ev is Array) ev = ((Array)ev).Clone();
						f.SetValue(dst, Remap(ev, map));
						continue;
					}
					if (!IsSerialized(f)) continue;
					object v = CloneValue(f.GetValue(src), f.FieldType, map, 0);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		// As Unity's serializer does: a serialized field of a [Serializable] class type holds an instance (never null), in
		// a script and in the instances it creates, to the serializer's depth limit.
		internal static void FillSerialized(object o, int depth)
		{
			if (depth > 7) return;
			for (Type t = o.GetType(); t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (ft.IsValueType || ft.Assembly == typeof(object).Assembly || ft.IsArray || ft.IsGenericType || typeof(Object).IsAssignableFrom(ft) || f.GetValue(o) != null) continue;
					if (!IsSerialized(f) || !IsSerializableType(ft)) continue;
					object v;
					try { v = Activator.CreateInstance(ft, true); }
					catch (MissingMethodException) { v = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft); }
					f.SetValue(o, v);
					FillSerialized(v, depth + 1);
				}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object r;
			if (!ReferenceEquals(o, null) && map.TryGetValue(o, out r)) return r;
			return v;
		}

		static readonly object Skip = new object();

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// A jagged array such as int[][] passes this check because its elements are rank-1
			// arrays, and the List check below likewise accepts a list of lists. Unity serializes
			// neither nested form.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			// In this stub, any struct counts as serializable. Unity serializes a script's own
			// struct only when it is marked [Serializable].
			if (t.IsValueType) return true;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CloneValue(object v, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) return Remap(o, map);
			Type t = v.GetType();
			if (t.IsValueType || t == typeof(string)) return v;
			if (depth > 7) return Skip;
			Array arr = v as Array;
			if (arr != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { object e = CloneValue(arr.GetValue(i), t.GetElementType(), map, depth + 1); na.SetValue(e == Skip ? null : e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CloneValue(e, t.GetGenericArguments()[0], map, depth + 1); nl.Add(c == Skip ? null : c); }
				return nl;
			}
			if (!IsSerializableType(t)) return Skip;
			object copy;
			try { copy = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					object fv = CloneValue(f.GetValue(v), f.FieldType, map, depth + 1);
					if (fv != Skip) f.SetValue(copy, fv);
				}
			return copy;
		}
	}
}
