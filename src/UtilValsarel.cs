using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for finding parts in object trees and copying material values.
/// </summary>
public static class UtilValsarel
{
	/// <summary>
	/// The objects of root's tree (root included) that have a renderer.
	/// </summary>
	public static GameObject[] GetFineParts(GameObject root, bool includeInactive)
	{
		var parts = new List<GameObject>();
		foreach (var renderer in root.GetComponentsInChildren<Renderer>(includeInactive))
		{
			parts.Add(renderer.gameObject);
		}
		return parts.ToArray();
	}

	/// <summary>
	/// The first object named name in root's tree (root included, inactive objects too), depth
	/// first. Every caller passes false for the flags, whose meaning the callers do not tell.
	/// </summary>
	public static GameObject FindPartByName(GameObject root, string name, bool flag1 = false, bool flag2 = false, bool flag3 = false)
	{
		Transform found = FindPartTransformByName(root, name);
		return (found != null) ? found.gameObject : null;
	}

	public static Transform FindPartTransformByName(GameObject root, string name)
	{
		return FindPart(root.transform, name);
	}

	private static Transform FindPart(Transform t, string name)
	{
		if (t.name == name)
		{
			return t;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Transform found = FindPart(t.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The scene's root objects.
	/// </summary>
	public static GameObject[] FindTopGameObjects()
	{
		var tops = new List<GameObject>();
		foreach (var t in Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null)
			{
				tops.Add(t.gameObject);
			}
		}
		return tops.ToArray();
	}

	/// <summary>
	/// The first root object with the tag, or null.
	/// </summary>
	public static GameObject FindTopGameObjectWithTag(string tag)
	{
		foreach (var go in GameObject.FindGameObjectsWithTag(tag))
		{
			if (go.transform.parent == null)
			{
				return go;
			}
		}
		return null;
	}

	/// <summary>
	/// Local position and rotation to zero, scale to one.
	/// </summary>
	public static void resetTransform(GameObject go)
	{
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
	}

	public static void copyColor(Material src, Material dst, string propertyName)
	{
		if (src.HasProperty(propertyName) && dst.HasProperty(propertyName))
		{
			dst.SetColor(propertyName, src.GetColor(propertyName));
		}
	}

	public static void copyFloat(Material src, Material dst, string propertyName)
	{
		if (src.HasProperty(propertyName) && dst.HasProperty(propertyName))
		{
			dst.SetFloat(propertyName, src.GetFloat(propertyName));
		}
	}
}
