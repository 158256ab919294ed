/*
 * Holds highlight settings: a disable flag and a highlight color at alpha 150/255.
 * KeepCompilerQuiet only reads the two private fields.
 */
using UnityEngine;

public class KTUIColorHighligher : ExMonoBehaviour
{
	public bool	isDisable;
	
	public Color color_highlight = new Color(1.0F, 1.0F, 1.0F, 150.0F/255.0F) ;
	
	private bool isHighlighted;
	private GameObject[] objHighlighter;

	private void KeepCompilerQuiet()
	{
		if (isHighlighted) { }
		if (objHighlighter != null) { }
	}
}
