// Part of the Unity engine stand-in (no engine counterpart): Object.Instantiate. Copies a game object
// with its children and components the way the engine's serialisation does: each component is made
// fresh (field initialisers run), then its serialised fields are copied - public and [SerializeField]
// instance fields that are not readonly or [NonSerialized] - deep-copying arrays, List<T> and
// [Serializable] plain classes and structs. References to objects inside the copied tree point at the
// copies; other references stay. Awake/OnEnable of the copy follow once the whole copy is made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class InstanceCopier
	{
		private const int MaxDepth = 10;

		private static readonly Dictionary<Type, FieldInfo[]> _fieldsByType = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, bool> _serializable = new Dictionary<Type, bool>();

		internal static Object Instantiate(Object pOriginal, bool pPlace, Vector3 pPosition, Quaternion pRotation)
		{
			if (Object.IsNull(pOriginal))
			{
				Debug.LogError("The Object you want to instantiate is null.");
				return null;
			}
			GameObject source = pOriginal as GameObject;
			if ((object)source == null && pOriginal is Component component)
			{
				source = component._gameObject;
			}
			if ((object)source != null)
			{
				return CopyGameObject(pOriginal, source, pPlace, pPosition, pRotation);
			}
			Object copy;
			if (pOriginal is ScriptableObject)
			{
				copy = (Object)Activator.CreateInstance(pOriginal.GetType(), true);
				CopyFields(pOriginal, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
			}
			else
			{
				copy = pOriginal.CloneShallow();
			}
			copy.name = pOriginal.name + "(Clone)";
			return copy;
		}

		private static Object CopyGameObject(Object pOriginal, GameObject pSource, bool pPlace, Vector3 pPosition, Quaternion pRotation)
		{
			EngineHost.Suspend();
			try
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				List<Component> sources = new List<Component>();
				GameObject copy = CopyTree(pSource, null, map, sources);
				copy.name = pSource.name + "(Clone)";
				Transform transform = copy._transform;
				transform._localPosition = pPlace ? pPosition : pSource._transform.position;
				transform._localRotation = pPlace ? pRotation : pSource._transform.rotation;
				transform._localScale = pSource._transform._localScale;
				foreach (Component original in sources)
				{
					CopyFields(original, map[original], map, 0);
				}
				Object result;
				map.TryGetValue(pOriginal, out result);
				return result;
			}
			finally
			{
				EngineHost.Resume();
			}
		}

		private static GameObject CopyTree(GameObject pSource, GameObject pParent, Dictionary<Object, Object> pMap, List<Component> pSources)
		{
			GameObject copy = new GameObject(pSource.name);
			copy.layer = pSource.layer;
			copy._activeSelf = pSource._activeSelf;
			pMap[pSource] = copy;
			pMap[pSource._transform] = copy._transform;
			if ((object)pParent != null)
			{
				Transform transform = copy._transform;
				transform._parent = pParent._transform;
				pParent._transform._children.Add(transform);
				transform._localPosition = pSource._transform._localPosition;
				transform._localRotation = pSource._transform._localRotation;
				transform._localScale = pSource._transform._localScale;
			}
			foreach (Component original in pSource._components)
			{
				if (original is Transform)
				{
					continue;
				}
				Component made = copy.CreateComponent(original.GetType());
				if ((object)made != null)
				{
					pMap[original] = made;
					pSources.Add(original);
				}
			}
			EngineHost.AddPending(copy);
			foreach (Transform child in pSource._transform._children.ToArray())
			{
				CopyTree(child._gameObject, copy, pMap, pSources);
			}
			return copy;
		}

		private static void CopyFields(object pSource, object pTarget, Dictionary<Object, Object> pMap, int pDepth)
		{
			foreach (FieldInfo field in SerializedFields(pSource.GetType()))
			{
				field.SetValue(pTarget, CopyValue(field.GetValue(pSource), pMap, pDepth));
			}
		}

		private static object CopyValue(object pValue, Dictionary<Object, Object> pMap, int pDepth)
		{
			// A null stays null in the copy, unlike the engine. The engine keeps no nulls in
			// serialised arrays, lists and [Serializable] plain-class fields, so an instantiated
			// copy there gets an empty array or list, or a fresh instance.
			if (pValue == null)
			{
				return null;
			}
			if (pValue is Object reference)
			{
				Object mapped;
				return pMap.TryGetValue(reference, out mapped) ? mapped : reference;
			}
			Type type = pValue.GetType();
			if (type.IsPrimitive || type.IsEnum || pValue is string || pValue is decimal || (type.IsValueType && type.Namespace == "UnityEngine"))
			{
				return pValue;
			}
			if (pValue is AnimationCurve curve)
			{
				return new AnimationCurve(curve.keys);
			}
			if (pDepth >= MaxDepth)
			{
				return null;
			}
			if (type.IsArray)
			{
				Array source = (Array)pValue;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), pMap, pDepth + 1), i);
				}
				return copy;
			}
			if (IsList(type))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)pValue)
				{
					copy.Add(CopyValue(item, pMap, pDepth + 1));
				}
				return copy;
			}
			object made;
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				made = Activator.CreateInstance(type, true);
			}
			else
			{
				made = RuntimeHelpers.GetUninitializedObject(type);
			}
			CopyFields(pValue, made, pMap, pDepth + 1);
			return made;
		}

		private static bool IsList(Type pType)
		{
			return pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>);
		}

		/// <summary>The fields the engine would serialise, from the class and its base classes.</summary>
		private static FieldInfo[] SerializedFields(Type pType)
		{
			FieldInfo[] fields;
			if (_fieldsByType.TryGetValue(pType, out fields))
			{
				return fields;
			}
			List<FieldInfo> found = new List<FieldInfo>();
			for (Type type = pType; type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
					{
						continue;
					}
					if (IsSerializable(field.FieldType))
					{
						found.Add(field);
					}
				}
			}
			fields = found.ToArray();
			_fieldsByType[pType] = fields;
			return fields;
		}

		/// <summary>Whether the engine serialises a field of that type.</summary>
		private static bool IsSerializable(Type pType)
		{
			bool result;
			if (_serializable.TryGetValue(pType, out result))
			{
				return result;
			}
			_serializable[pType] = false;
			if (pType.IsArray)
			{
				result = pType.GetArrayRank() == 1 && IsSerializableElement(pType.GetElementType());
			}
			else if (IsList(pType))
			{
				result = IsSerializableElement(pType.GetGenericArguments()[0]);
			}
			else
			{
				result = pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || pType == typeof(decimal)
					|| typeof(Object).IsAssignableFrom(pType)
					|| (pType.IsValueType && pType.Namespace == "UnityEngine")
					|| pType == typeof(AnimationCurve)
					|| (!pType.IsAbstract && !pType.IsGenericType && !typeof(Delegate).IsAssignableFrom(pType) && !IsSystemType(pType) && pType.IsDefined(typeof(SerializableAttribute), false));
			}
			_serializable[pType] = result;
			return result;
		}

		/// <summary>The framework's own [Serializable] types (dictionaries, collections...) are not the engine's to serialise.</summary>
		private static bool IsSystemType(Type pType)
		{
			return pType.Namespace != null && (pType.Namespace == "System" || pType.Namespace.StartsWith("System.", StringComparison.Ordinal));
		}

		private static bool IsSerializableElement(Type pType)
		{
			return !pType.IsArray && !IsList(pType) && IsSerializable(pType);
		}
	}
}
