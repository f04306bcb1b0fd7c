// Stand-in for Unity's Object.Instantiate: copies a whole object tree with each component's fields,
// pointing references inside the copied tree at their copies; the copy is named "name(Clone)".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Clone
	{
		internal static T Copy<T>(T original, Action<Transform> place) where T : Object
		{
			var go = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<object, object>();
			var copy = CopyTree(go.transform, null, map);
			copy.name = go.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			if (place != null) place(copy.transform);
			EngineLoop.ActivationChanged(copy, copy.Live);
			return original is GameObject ? (T)(object)copy : (T)map[original];
		}

		static GameObject CopyTree(Transform t, Transform parent, Dictionary<object, object> map)
		{
			var src = t.gameObject;
			var go = new GameObject(src.name, src.blank, true) { tag = src.tag, layer = src.layer };
			go.SetActive(src.activeSelf);
			go.asset = false;
			if (parent == null) EngineLoop.roots.Add(go);
			else go.transform.SetParent(parent, false);
			go.transform.localPosition = t.localPosition;
			go.transform.localRotation = t.localRotation;
			go.transform.localScale = t.localScale;
			map[src] = go;
			map[t] = go.transform;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.owner = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in t.children)
				if (!child.gameObject.destroyed) CopyTree(child, go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			for (var type = from.GetType(); type != typeof(Object) && type != null; type = type.BaseType)
			{
				if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) continue;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value != null && map.TryGetValue(value, out mapped)) return mapped;
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				// Items are shared with the original unless they are inside the copied tree, while
				// Unity makes new copies of serializable class instances.
				foreach (var item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
