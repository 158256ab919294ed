/*
 * Builds a font Material for this component from the FontDataSet of font. If fontTexture is set,
 * it copies materialMT and sets _ImageTex; otherwise it copies material. The main texture and both
 * colors are then set on the copy. Awake, OnValidate and GetMaterial create it only when none
 * exists.
 */
using UnityEngine;

public class KTUIDrawFontMaterial : MonoBehaviour
{
	public	Texture2D		fontTexture;
	public	FontType		font;
	public	Material	fontMaterial;
	public	Color		color 			= Color.white;
	public	Color		frameColor 		= Color.blue;

	public 	string 		materialName 	= string.Empty;

	private void Awake()
	{
		if (fontMaterial == null)
		{
			UpdateMaterial();
		}
	}

	private void OnDestroy()
	{
		// Destroys only a material carrying the DontSave or HideAndDontSave flag.
		if (fontMaterial != null  &&  (fontMaterial.hideFlags & (HideFlags.DontSave | HideFlags.HideAndDontSave)) != 0)
		{
			DestroyImmediate(fontMaterial);
			fontMaterial = null;
		}
	}

	private void OnValidate()
	{
		if (fontMaterial == null)
		{
			UpdateMaterial();
		}
	}
	
	public Material GetMaterial()
	{
		if (fontMaterial == null)
		{
			UpdateMaterial();
		}
		return fontMaterial;
	}

	public void UpdateMaterial()
	{
		FontDataSet fds = FontReader.Instance.Get(font);
		// An unknown font leaves any current material in place.
		if (fds == null) {
			// 不明なフォント
			return;
		}
		// Releases a flagged previous material before a new one replaces it.
		if (fontMaterial != null  &&  (fontMaterial.hideFlags & (HideFlags.DontSave | HideFlags.HideAndDontSave)) != 0)
		{
			DestroyImmediate(fontMaterial);
			fontMaterial = null;
		}
		
		if(fontTexture != null)
		{
			fontMaterial = new Material(fds.materialMT);
			fontMaterial.SetTexture("_ImageTex", fontTexture);
		}
		else
		{
			fontMaterial = new Material(fds.material);
		}
		fontMaterial.mainTexture = fds.texture;
		fontMaterial.SetColor("_Color", color);
		fontMaterial.SetColor("_FrameColor", frameColor);
		fontMaterial.SetPass(0);
	}
}
