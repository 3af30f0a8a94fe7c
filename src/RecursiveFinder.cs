using UnityEngine;

public static class RecursiveFinder
{
	/// <summary>
	/// The first descendant of root named name, searching each child before the child's own
	/// children (depth first, in child order); inactive objects are searched too. Null when there
	/// is none or root is null.
	/// </summary>
	public static Transform FindChild(Transform root, string name)
	{
		if (root == null)
			return null;
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.name == name)
				return child;
			Transform found = FindChild(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
