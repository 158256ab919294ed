/*
 * Copies its inspector fields into the base class's animation fields, then runs the base start
 * logic.
 */
using UnityEngine;

public class KTUISpriteAnime : KTUISpriteAnimeBase
{
	public Sprite[] sprites;
	public float delayTime;
	public Color color = Color.white;
	public float animeTime = 1.0f;
	
	protected override void OnStart()
	{
		_sprites = sprites;
		_color = color;
		_animeTime = animeTime;
		_delayTime = delayTime;
		base.OnStart();
	}			
}
