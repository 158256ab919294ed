/*
 * Stores time and value keys for one animation channel and interpolates linearly between them.
 * Sort must be called after adding keys, because Get and GetTimeLength assume the keys are in
 * ascending time order.
 */
using System;

public class AnimationSpriteKeyFrame : IComparable
{
	public float fKeyTime;
	public float fData;
	public int CompareTo(object obj)
	{
		if (this.fKeyTime > ((AnimationSpriteKeyFrame)obj).fKeyTime)
		{
			return 1;
		}
		if (this.fKeyTime < ((AnimationSpriteKeyFrame)obj).fKeyTime)
		{
			return -1;
		}
		return 0;
	}
}
public class AnimationSpriteData
{
	private System.Collections.ArrayList data;
	public AnimationSpriteData()
	{
		this.data = new System.Collections.ArrayList();
	}
	public void Add(float fKeyTime, float fData)
	{
		AnimationSpriteKeyFrame animationSpriteKeyFrame = new AnimationSpriteKeyFrame();
		animationSpriteKeyFrame.fKeyTime = fKeyTime;
		animationSpriteKeyFrame.fData = fData;
		this.data.Add(animationSpriteKeyFrame);
	}
	public void Sort()
	{
		this.data.Sort();
	}
	/// <summary>
	/// Before the first key this returns the first value, after the last key it returns the last
	/// value, and in between it interpolates. Example with keys (0, 0) and (1, 10): fTime 0.25
	/// gives 2.5.
	/// </summary>
	public float Get(float fTime, float fDefault)
	{
		int count = this.data.Count;
		if (count <= 0)
		{
			return fDefault;
		}
		AnimationSpriteKeyFrame animationSpriteKeyFrame = null;
		AnimationSpriteKeyFrame animationSpriteKeyFrame2 = null;
		for (int i = 0; i < count; i++)
		{
			animationSpriteKeyFrame2 = (this.data[i] as AnimationSpriteKeyFrame);
			// Only a key strictly later than fTime ends the search, so the divisor is always
			// positive. When keys share a time, the later of them is the lower bound.
			if (animationSpriteKeyFrame2.fKeyTime > fTime)
			{
				if (animationSpriteKeyFrame == null)
				{
					return animationSpriteKeyFrame2.fData;
				}
				float fRate = (fTime - animationSpriteKeyFrame.fKeyTime) / (animationSpriteKeyFrame2.fKeyTime - animationSpriteKeyFrame.fKeyTime);
				return animationSpriteKeyFrame.fData + (animationSpriteKeyFrame2.fData - animationSpriteKeyFrame.fData) * fRate;
			}
			else
			{
				animationSpriteKeyFrame = animationSpriteKeyFrame2;
			}
		}
		return animationSpriteKeyFrame2.fData;
	}
	public float GetTimeLength()
	{
		int count = this.data.Count;
		if (count <= 0)
		{
			return 0f;
		}
		// The last key's time is the track length, which relies on the keys being sorted.
		return (this.data[count - 1] as AnimationSpriteKeyFrame).fKeyTime;
	}
}
