/*
 * Builds a new Vector2 from x and y, the same as a plain struct copy.
 */
using UnityEngine;

public static class Vector2Extension
{
	// ディープコピーの様なことをする
	public static Vector2 Duplicate(this Vector2 v)
	{
		return new Vector2(v.x, v.y);
	}
}
