/*
 * Moves the object between an offset pose and the rest pose, over animeLength after animeDelay.
 * The offset pose uses posAnime, 1 + scaleAnime and colorAnime; the rest pose uses zero offset,
 * unit scale and white. The results go into position, scale and color. Forward mode goes from the
 * offset pose to rest; isReverse goes from rest to the offset pose and holds there. The slide
 * sound plays once near the start, if the check object is visible.
 */
using UnityEngine;

public class AnimationSlide : AnimationCombineChild
{
	public float animeDelay = 0f;
	public bool isReverse = false;
	public float animeLength = 0.5f;
	public bool isPowAnime = true;
	public float powAdd = 0.4f;
	public float powCos = 1.5f;
	public float cosRate = 0.2f;
	public Vector2 posAnime = new Vector2(0f, 0f);
	public Vector2 scaleAnime = Vector2.zero;
	private bool isPlaySE = false;
	public SE_ID se_Slide = SE_ID.None;
	public GameObject objVisibleCheck = null;
	public bool isColorAnime = false;
	public Color colorAnime = Color.white;
	private float m_fTime;
	public bool isFinish
	{
		get
		{
			// True once animeLength has passed after the delay.
			return this.m_fTime - this.animeDelay >= this.animeLength;
		}
	}
	public bool isStart
	{
		get
		{
			return this.m_fTime >= this.animeDelay;
		}
	}
    protected override void OnUpdate()
	{
		base.OnUpdate();
		this.m_fTime += GameMath.DeltaTime();
		this.UpdateProcess();
	}
	public void UpdateProcess()
	{
		float fTime = this.m_fTime - this.animeDelay;
		if (fTime < 0f && !this.isReverse)
		{
			// Before the delay forward mode holds the offsets, so the object waits at the start pose.
			this.position = this.posAnime;
			this.scale = new Vector3(1f + this.scaleAnime.x, 1f + this.scaleAnime.y, 1f);
			if (this.isColorAnime)
			{
				this.color = this.colorAnime;
			}
		}
		else if (fTime >= 0f && fTime < this.animeLength)
		{
			float fRate;
			if (this.isPowAnime)
			{
				float fProgress = fTime / this.animeLength;
				// With the default settings, progress 0.5 gives about 0.758 + 0.161 ≈ 0.92, and
				// progress 1 gives exactly 1.
				fRate = Mathf.Pow(fProgress, this.powAdd) + (1f - Mathf.Cos(Mathf.Pow(fProgress, this.powCos) * Mathf.PI * 2f)) * 0.5f * this.cosRate;
			}
			else
			{
				fRate = fTime / this.animeLength;
			}
			if (!this.isReverse)
			{
				// In forward mode fRate is inverted, so the pose starts at the offset (1) and ends
				// at rest (0).
				fRate = 1f - fRate;
			}
			this.position = new Vector3(fRate * this.posAnime.x, fRate * this.posAnime.y, 0f);
			this.scale = new Vector3(1f + fRate * this.scaleAnime.x, 1f + fRate * this.scaleAnime.y, 1f);
			if (this.isColorAnime)
			{
				this.color = Color.Lerp(Color.white, this.colorAnime, fRate);
			}
		}
		else if (this.isReverse && fTime >= 0f)
		{
			this.position = this.posAnime;
			this.scale = new Vector3(1f + this.scaleAnime.x, 1f + this.scaleAnime.y, 1f);
			if (this.isColorAnime)
			{
				this.color = this.colorAnime;
			}
		}
		else
		{
			// Reached when forward mode has finished, or when reverse mode is still in its delay;
			// both show the rest pose.
			this.position = Vector3.zero;
			this.scale = Vector3.one;
			if (this.isColorAnime)
			{
				this.color = Color.white;
			}
		}
		// The sound is tried only during the first 0.5 s after the delay. isPlaySE is set only
		// when the object is visible, so the sound retries each frame of that window and is
		// skipped if the object never becomes visible.
		if (!this.isPlaySE && fTime >= 0f && fTime < 0.5f)
		{
			bool isVisible = true;
			if (this.objVisibleCheck != null)
			{
				Renderer checkRenderer = this.objVisibleCheck.GetComponent<Renderer>();
				if (checkRenderer != null)
				{
					isVisible = checkRenderer.isVisible;
				}
			}
			if (isVisible)
			{
				this.isPlaySE = true;
				if (this.se_Slide != SE_ID.None && this.se_Slide != SE_ID.Default)
				{
					SoundManager.Instance.PlaySE(this.se_Slide, 1f, false, 0f);
				}
			}
		}
	}
	public void FinishAnime()
	{
		// Jumps time to the end, so the next update applies the final pose and isFinish becomes
		// true.
		this.m_fTime = this.animeDelay + this.animeLength;
	}
}
