/*
 * Holds one texture reference set in the inspector and has no behavior.
 */
using UnityEngine;

public class KTUISpriteHolder : MonoBehaviour 
{
	public Texture2D texture;
}
