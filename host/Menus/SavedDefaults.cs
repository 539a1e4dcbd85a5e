/*
 * Gives every component under pRoot, inactive ones included, the defaults a saved scene would have
 * for fields the builder left null. Fill picks the serialised fields, FillValue sets each null one
 * by its type, and FillPlain runs FillValue over a plain object's fields, so nested plain classes
 * are filled down to a depth of four.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What a saved scene gives every serialised field the builder did not set: an empty string, an
/// empty array or list, a new instance of a [Serializable] plain class (TransformBistate's states,
/// a stunt's outfit ...) and an empty AnimationCurve. Object references are left to the builder and
/// SceneFiller.
/// </summary>
public static class SavedDefaults
{
	public static void Fill(GameObject pRoot)
	{
		foreach (Component component in pRoot.transform.GetComponentsInChildren<Component>(true))
		{
			// Climbing base types stops at the first type from Unity's own assembly, so only the
			// game's classes are visited, and DeclaredOnly reads each field once.
			for (Type type = component.GetType(); type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// This matches what Unity serialises: public or [SerializeField], not readonly
					// and not [NonSerialized].
					if ((field.IsPublic || field.GetCustomAttribute<SerializeField>() != null) && !field.IsInitOnly && !field.IsNotSerialized)
					{
						FillValue(component, field, 0);
					}
				}
			}
		}
	}

	private static void FillValue(object pOwner, FieldInfo pField, int pDepth)
	{
		object value = pField.GetValue(pOwner);
		Type type = pField.FieldType;
		if (value != null)
		{
			// The depth cap stops self-referencing types. Fill passes 0, and each FillPlain adds
			// one, so at most four nested objects are created.
			if (IsPlainSerializable(type) && pDepth < 4)
			{
				FillPlain(value, pDepth + 1);
			}
			else if (type.IsArray && IsPlainSerializable(type.GetElementType()) && pDepth < 4)
			{
				// Null elements stay null; only elements already present are filled.
				foreach (object element in (Array)value)
				{
					if (element != null)
					{
						FillPlain(element, pDepth + 1);
					}
				}
			}
			return;
		}
		if (type == typeof(string))
		{
			pField.SetValue(pOwner, string.Empty);
		}
		else if (type == typeof(AnimationCurve))
		{
			pField.SetValue(pOwner, new AnimationCurve());
		}
		else if (type.IsArray)
		{
			pField.SetValue(pOwner, Array.CreateInstance(type.GetElementType(), 0));
		}
		else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			// Lists count as IEnumerable, not plain, so they start empty and an existing list's
			// items are never visited.
			pField.SetValue(pOwner, Activator.CreateInstance(type));
		}
		else if (IsPlainSerializable(type) && pDepth < 4)
		{
			object made = Activator.CreateInstance(type, true);
			FillPlain(made, pDepth + 1);
			pField.SetValue(pOwner, made);
		}
	}

	private static void FillPlain(object pValue, int pDepth)
	{
		// Only public fields are read here, so a nested class's private [SerializeField] fields
		// stay as they are.
		foreach (FieldInfo field in pValue.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (!field.IsInitOnly && !field.IsNotSerialized)
			{
				FillValue(pValue, field, pDepth);
			}
		}
	}

	private static bool IsPlainSerializable(Type pType)
	{
		return pType.IsClass && pType.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(pType)
			&& pType != typeof(string) && !pType.IsArray && !typeof(IEnumerable).IsAssignableFrom(pType) && !typeof(Delegate).IsAssignableFrom(pType);
	}
}
