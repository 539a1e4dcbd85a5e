using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Fills the component references a built scene leaves empty, the way a scene's saved references would:
/// a shared object the builder names (the one GameContext, camera, collection ...) where the field's type
/// matches it, else a new child object named after the field carrying a component of that type (itself
/// filled in turn). Empty arrays and lists stand for empty saved lists. Data assets (ScriptableObjects),
/// abstract types and interfaces are left to the builder.
/// </summary>
public static class SceneFiller
{
	private const int MaximumDepth = 4;

	private static readonly Dictionary<Type, Type> ConcreteTypes = new Dictionary<Type, Type>
	{
		{ typeof(tk2dBaseSprite), typeof(tk2dSprite) },
		{ typeof(Renderer), typeof(MeshRenderer) },
		{ typeof(Collider), typeof(BoxCollider) },
	};

	public static void Fill(GameObject pRoot, params object[] pShared)
	{
		foreach (Component component in pRoot.transform.GetComponentsInChildren<Component>(true))
		{
			FillComponent(component, pShared, 0);
		}
	}

	private static void FillComponent(Component pComponent, object[] pShared, int pDepth)
	{
		for (Type type = pComponent.GetType(); type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.IsNotSerialized)
				{
					continue;
				}
				object value = field.GetValue(pComponent);
				if (value != null && !(value is UnityEngine.Object unityObject && unityObject == null))
				{
					continue;
				}
				Type fieldType = field.FieldType;
				if (fieldType.IsArray && IsReference(fieldType.GetElementType()))
				{
					field.SetValue(pComponent, Array.CreateInstance(fieldType.GetElementType(), 0));
				}
				else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>) && IsReference(fieldType.GetGenericArguments()[0]))
				{
					field.SetValue(pComponent, Activator.CreateInstance(fieldType));
				}
				else if (IsReference(fieldType))
				{
					object shared = Array.Find(pShared, pItem => fieldType.IsInstanceOfType(pItem));
					if (shared != null)
					{
						field.SetValue(pComponent, shared);
					}
					else if (pDepth < MaximumDepth)
					{
						field.SetValue(pComponent, MakeChild(pComponent.transform, field.Name, fieldType, pShared, pDepth));
					}
				}
			}
		}
	}

	private static bool IsReference(Type pType)
	{
		return pType == typeof(GameObject) || typeof(Component).IsAssignableFrom(pType);
	}

	private static object MakeChild(Transform pParent, string pName, Type pType, object[] pShared, int pDepth)
	{
		GameObject child = new GameObject(pName);
		child.transform.parent = pParent;
		child.transform.localPosition = Vector3.zero;
		if (pType == typeof(GameObject))
		{
			return child;
		}
		Type concrete = ConcreteTypes.ContainsKey(pType) ? ConcreteTypes[pType] : pType;
		if (concrete.IsAbstract)
		{
			return null;
		}
		Component component = concrete == typeof(Transform) ? child.transform : child.AddComponent(concrete);
		foreach (Component added in child.GetComponents<Component>())
		{
			FillComponent(added, pShared, pDepth + 1);
		}
		return component;
	}
}
