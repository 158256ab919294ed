/*
 * Hands out one static MaterialPropertyBlock, cleared on every Get, so each caller must finish
 * with it before the next Get. It also caches shader property IDs for _Color, _ImageTex and
 * _FrameColor.
 */
using UnityEngine;

public class TempMaterialPropertyBlock
{
	private static MaterialPropertyBlock m_mpb = null;

	public static int ID_Color = Shader.PropertyToID("_Color");
	public static int ID_ImageTex = Shader.PropertyToID("_ImageTex");
	public static int ID_FrameColor = Shader.PropertyToID("_FrameColor");

	public static MaterialPropertyBlock Get()
	{
		if (m_mpb == null) {
			m_mpb = new MaterialPropertyBlock();
		} else {
			m_mpb.Clear();
		}
		return m_mpb;
	}
}
