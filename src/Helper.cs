using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small shared helpers.
/// </summary>
public static class Helper {

	/// <summary>
	/// The T components on every object below the parent, at any depth; the parent's own are not included.
	/// </summary>
	public static List<T> GetComponentsInAllChildren<T>(Transform parent) where T : Component {
		List<T> found = new List<T>();
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			found.AddRange(child.GetComponents<T>());
			found.AddRange(GetComponentsInAllChildren<T>(child));
		}
		return found;
	}
}
