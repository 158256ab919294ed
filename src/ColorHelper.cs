/*
 * Holds extension helpers. They copy Vector3 and Color values, convert a Color to and from a
 * "#rrggbb" or "#rrggbbaa" string, and return a Color with a replaced alpha.
 */
using UnityEngine;
using System;

public static class Vector3Extension {
	
	public static Vector3 Duplicate(this Vector3 v)
	{
		return new Vector3 (v.x, v.y, v.z);
	}
}

public static class ColorExtension {
	public static Color Duplicate(this Color v)
	{
		return new Color(v.r,v.g,v.b,v.a);
	}

	/// <summary>
	/// RGBAの色を16進数に (#50ae55ff)
	/// 
	/// 16進数
	///  ALPHA は不要にするときにはあとにつけなければ良い
	///  色は小文字はでなく、2桁数くてはならない
	/// </summary>
	public static string Color2WebColor(this Color v,bool isAlpha = true ) {
		string webColor;
		if (isAlpha) {
			// Each channel is clamped to 0..1 and rounded. For example, 0.5 becomes 128, written
			// as lowercase "80".
			webColor = String.Format("#{0:x2}{1:x2}{2:x2}{3:x2}",
			                         (int)(Mathf.Clamp01(v.r) * 255 + 0.5f),
			                         (int)(Mathf.Clamp01(v.g) * 255 + 0.5f),
			                         (int)(Mathf.Clamp01(v.b) * 255 + 0.5f),
			                         (int)(Mathf.Clamp01(v.a) * 255 + 0.5f));
		} else {
			webColor = String.Format("#{0:x2}{1:x2}{2:x2}",
			                         (int)(Mathf.Clamp01(v.r) * 255 + 0.5f),
			                         (int)(Mathf.Clamp01(v.g) * 255 + 0.5f),
			                         (int)(Mathf.Clamp01(v.b) * 255 + 0.5f));
		}
		return webColor;
	}

	/// <summary>
	/// 16進数の色をRGBAに (#50ae55ff)
	/// ALPHA は不要にするときにはあとにつけなければ良い
	/// </summary>
	public static Color WebColor2Color(this string v)
	{
		// Expects '#' followed by six hex digits and two optional alpha digits. Any string not
		// starting with '#' gives white.
		if (v[0] == '#')
		{
			int r = int.Parse(v.Substring(1,2), System.Globalization.NumberStyles.HexNumber);
			int g = int.Parse(v.Substring(3,2),System.Globalization.NumberStyles.HexNumber);
			int b = int.Parse(v.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);

			int a;	// nA終端アルファ値がなに場合は255でいいいます
			// Alpha is read only when the string has at least nine characters; otherwise it
			// defaults to 255. For example, "#ff8000" becomes (1, 0.502, 0, 1).
			if (v.Length >= 9) {
				a = int.Parse (v.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
			} else {
				a = 255;
			}
			
			return new Color(((float)r / 255) ,((float)g / 255),((float)b / 255),((float)a / 255));
		}
		else
		{
			return Color.white;
		}
	}

	public static Color SetAlpha(this Color v,float fAlpha)
	{
		return new Color(v.r,v.g,v.b,fAlpha);
	}
}
