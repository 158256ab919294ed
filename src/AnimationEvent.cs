/*
 * Keeps timed animation events and hands each one out once as playback time moves forward. Add
 * appends a frame and Sort orders frames by time through CompareTo. Both of them move the read
 * cursor back to the start. Get scans forward from the cursor, gathers every still-valid frame at
 * or before the given time, marks those frames invalid and moves the cursor past them.
 * GetNextEventTime searches from the same cursor for the next valid event of one type. Sort has to
 * run after adding frames, because Get stops at the first frame later than the requested time.
 */
using System;

public class AnimationEventKeyFrame : IComparable
{
	public float fTime;
	public AnimationEventType eventType;
	public int eventParam;
	public bool isValid;
	/// <summary>
	/// Frames are ordered by fTime only, so frames with equal times compare as 0.
	/// </summary>
	public int CompareTo(object obj)
	{
		if (this.fTime > ((AnimationEventKeyFrame)obj).fTime)
		{
			return 1;
		}
		if (this.fTime < ((AnimationEventKeyFrame)obj).fTime)
		{
			return -1;
		}
		return 0;
	}
}
public class AnimationEventData
{
	private System.Collections.ArrayList data;
	/// <summary>
	/// Index of the first frame that Get has not yet passed.
	/// </summary>
	private int nPtr;
	public AnimationEventData()
	{
		this.data = new System.Collections.ArrayList();
		this.nPtr = 0;
    }
    public void Add(float fTime, AnimationEventType type, int param = 0)
	{
        AnimationEventKeyFrame animationEventKeyFrame = new AnimationEventKeyFrame();
		animationEventKeyFrame.fTime = fTime;
		animationEventKeyFrame.eventType = type;
		animationEventKeyFrame.eventParam = param;
		animationEventKeyFrame.isValid = true;
		this.data.Add(animationEventKeyFrame);
		// The cursor goes back to 0 so the new frame can be reached. Frames that were already
		// returned keep isValid false and are skipped.
		this.nPtr = 0;
	}
	public void Sort()
	{
		this.data.Sort();
		this.nPtr = 0;
	}
	public float GetNextEventTime(AnimationEventType type)
	{
		int count = this.data.Count;
		if (count <= 0)
		{
			return -1f;
		}
		// The search begins at the cursor, so it finds the next event that has not been consumed.
		// It returns -1 when there is none.
		int i = this.nPtr;
		while (i < count)
		{
			AnimationEventKeyFrame animationEventKeyFrame = this.data[i] as AnimationEventKeyFrame;
			if (animationEventKeyFrame.isValid && animationEventKeyFrame.eventType == type)
			{
				return animationEventKeyFrame.fTime;
			}
			i++;
		}
		return -1f;
	}
	public AnimationEventKeyFrame[] Get(float fTime)
	{
		int count = this.data.Count;
		if (count <= 0)
		{
			return null;
		}
		int nEnd = this.nPtr;
		AnimationEventKeyFrame animationEventKeyFrame;
		// Example with frame times 0.1, 0.5 and 1.0, cursor 0 and fTime 0.6: the loop stops at
		// index 2, so frames 0 and 1 are due.
		while (nEnd < count)
		{
			animationEventKeyFrame = (this.data[nEnd] as AnimationEventKeyFrame);
			if (animationEventKeyFrame.fTime > fTime)
			{
				break;
			}
			nEnd++;
		}
		if (nEnd > this.nPtr)
		{
			int nStart = this.nPtr;
			this.nPtr = nEnd;
			// Valid frames are counted first so the returned array has exactly the right size.
			int nValid = 0;
			int i = nStart;
			while (i < this.nPtr)
			{
				animationEventKeyFrame = (this.data[i] as AnimationEventKeyFrame);
				if (animationEventKeyFrame.isValid)
				{
					nValid++;
				}
				i++;
			}
			if (nValid > 0)
			{
				AnimationEventKeyFrame[] frames = new AnimationEventKeyFrame[nValid];
				nValid = 0;
				for (i = nStart; i < this.nPtr; i++)
				{
					animationEventKeyFrame = (this.data[i] as AnimationEventKeyFrame);
					if (animationEventKeyFrame.isValid)
					{
						// Clearing isValid makes each frame fire at most once, even after Add or
						// Sort moves the cursor back.
						animationEventKeyFrame.isValid = false;
						frames[nValid] = animationEventKeyFrame;
						nValid++;
					}
				}
				return frames;
			}
		}
		// Returns null when no new frames have become due, or when every due frame was already
		// consumed.
		return null;
	}
}
