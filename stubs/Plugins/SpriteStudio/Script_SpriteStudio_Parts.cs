// Stands in for the SpriteStudio Unity player: the part components (root, NULL part, 2- and 4-triangle parts).
// A renderer: state only. The root keeps the play state; a clip has no frames here (no art), so a clip played a number
// of times ends at the next Update and reports its end through FunctionPlayEnd; one played 0 times loops until stopped.
using System;
using UnityEngine;
using Library_SpriteStudio;
using Library_SpriteStudio.KeyFrame;

public class Script_SpriteStudio_PartsNULL : PartsBase { }
public class Script_SpriteStudio_Triangle2 : PartsBase { }
public class Script_SpriteStudio_Triangle4 : PartsBase { }

public class Script_SpriteStudio_PartsRoot : PartsBase
{
	public string[] AnimationNames = new string[0];
	public float RateTimeAnimation = 1f;
	public Func<GameObject, bool> FunctionPlayEnd;
	public Action<GameObject, string, AnimationData, int, int, int, ValueUser> FunctionUserData;
	public int FrameNoNow { get; private set; }
	bool isPlaying, isPause;
	int timesPlay;

	public int AnimationGetIndexNo(string name) { return Array.IndexOf(AnimationNames, name); }

	public void AnimationPlay(int no, int timesPlay, int frameStart = 0)
	{
		FrameNoNow = frameStart;
		isPlaying = true;
		this.timesPlay = timesPlay;
	}

	public void AnimationStop() { isPlaying = false; }

	public void AnimationPause(bool pause) { isPause = pause; }

	void Update()
	{
		if (!isPlaying || isPause || timesPlay <= 0) return;
		isPlaying = false;
		if (FunctionPlayEnd != null) FunctionPlayEnd(gameObject);
	}
}
