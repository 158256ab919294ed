/*
 * Plays background music, sound effects and voice clips for the whole game from one persistent
 * object that owns every AudioSource it uses. Music changes are only recorded by ChangeBGM; Update
 * then fades the current track out, clears the sources and schedules the new pack's intro and loop
 * on the audio clock, retrying each frame until the pack is loaded. A named list of temporary
 * tracks sits on top of the last requested track and decides what plays again when entries are
 * removed or playback resumes. Sound effects share a fixed pool of sources, and volumes come from
 * ClientSettingData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	protected static SoundManager __instance;

	private class TempPlayBGMList
	{
		public string name;
		public BGM_PACK_ID eBGMPackID;

		public TempPlayBGMList(string _name, BGM_PACK_ID _eBGMPackID)
		{
			name = _name;
			eBGMPackID = _eBGMPackID;
		}
	}
	/// <summary>
	/// Ordered by when a name was first added; re-adding an existing name changes its pack in place
	/// without moving it, and the last entry is the one restored.
	/// </summary>
	private List<TempPlayBGMList> tempPlayBGMList = new List<TempPlayBGMList>();

	/// <summary>
	/// Marks the loop offset as not yet known, so PlayBGM_IfReadFinished fetches it from
	/// GetLoopCorrect when it starts the next pack.
	/// </summary>
	private const float fLoopCorrectUndefined = float.MinValue;

	private BGM_PACK_ID eBGMPackID = BGM_PACK_ID.None;
	private BGM_PACK_ID eBGMPackNextID = BGM_PACK_ID.None;
	/// <summary>
	/// The track a resume goes back to; StopBGM clears it, while StopBGMInside leaves it, so
	/// temporary stops can still be undone.
	/// </summary>
	private BGM_PACK_ID m_eBGMRequested = BGM_PACK_ID.None;
	private float fFadeTime = 0.0f;
	/// <summary>
	/// Fade factor multiplied into the music volume, which ApplyVolume drives from 1 down to 0 and
	/// resets to 1 once the switch is done.
	/// </summary>
	private float fFadeVolume = 1.0f;
	private float fMuteVolume = 1.0f;
	private float fLoopCorrect = 0.0f;
	private float fMuteTo = 0.0f;
	private bool isMute = false;
	private bool isInit = false;

	private AudioSource[] BGMSources = new AudioSource[2];
	private bool[] isPause = new bool[2];				// BGMの一時停止状態(ポーズ中ならtrue)
	public AudioClip[] SE;
	 /// <summary>
	 /// Fixed pool of 16 effect sources; an effect that finds every source busy is not played.
	 /// </summary>
	 private AudioSource[] SESources = new AudioSource[16];
	 AudioSource VoiceSource;
	public AudioClip[] Voice;

	private SoundManager()
	{
		for(int i = 0; i < 2; i++)
		{
			isPause[i] = false;
		}
	}

	public static SoundManager Instance
	{
		get
		{
			return __instance;
		}
	}

	public AudioSource[] BGM_SOURCES
	{
		get { return BGMSources; }
	}

	/// <summary>
	/// Read on every use, so it throws until ClientSettingData.Instance exists; the stored value
	/// 0–100 maps to 0–1, e.g. 75 gives 0.75.
	/// </summary>
	private float		fBgmVolume		{ get { return (float)ClientSettingData.Instance.unBGMVolume / 100.0f; } }
	private float		fSEVolume		{ get { return (float)ClientSettingData.Instance.unSEVolume / 100.0f; } }
	
	public AudioClip[] SEData { get{ return SE; } }

	void Awake(){
		//Remove overlapping
		DontDestroyOnLoad(gameObject);
		// When another object with this tag already exists, this one destroys itself before adding
		// any sources, so Instance keeps pointing at the first manager.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("SoundManager");
		if(objs.Length > 1){
			Destroy(gameObject);
			return;
		}else{
			DontDestroyOnLoad(gameObject);
		}
		
		//Init
		var i = 0;
		for(i = 0; i < BGMSources.Length; ++i){
			BGMSources[i] = gameObject.AddComponent<AudioSource>();
			BGMSources[i].priority = 0;
		}
		// Only the second music source repeats; the first holds the intro, which plays once.
		BGMSources[1].loop = true;
		
		for(i = 0; i < SESources.Length; ++i){
			SESources[i] = gameObject.AddComponent<AudioSource>();
		}

		VoiceSource = gameObject.AddComponent<AudioSource>();
		
		// Set last, so Instance is null until a surviving manager has created its sources.
		__instance = this;
	}	
		
	void Start () {
	
	}

	public BGM_PACK_ID GetNowBGM()
	{
		// A pending change wins, so callers see the track being faded to rather than the one still
		// fading out.
		if( eBGMPackNextID != BGM_PACK_ID.None )
		{
			return eBGMPackNextID;
		}

		return eBGMPackID;
	}

	void Update () {
		// Volumes are first applied once the settings object exists, because the volume properties
		// read from it.
		if(!isInit && ClientSettingData.Instance != null)
		{
			SetBGMVolumeInside();
			SetSEVolumeInside();
			isInit = true;
		}

		ApplyVolume();
	}

	void ApplyVolume()
	{
		// True while a change recorded by ChangeBGM is waiting, and also while a pack's data is
		// still loading.
		if(GetNowBGM() != eBGMPackID)
		{
			if( fFadeTime > 0.01f )
			{
				if( fBgmVolume * fMuteVolume > 0.001f )
				{
					// Dividing by the current music volume makes the audible level fall at
					// 1/fFadeTime per second whatever the setting: with volume 0.5 and fFadeTime
					// 1, fFadeVolume drops 2 per second and the sound reaches silence in 0.5 s.
					fFadeVolume -= (Time.deltaTime / fFadeTime) / (fBgmVolume * fMuteVolume);
				}
				else
				{
					fFadeVolume = 0.0f;
				}
			}
			else
			{
				fFadeVolume = 0.0f;
			}

			if( fFadeVolume <= 0.0f )
			{
				// If the pack is not loaded yet PlayBGMInside returns false and the change stays
				// pending, so this branch runs again every frame until loading finishes.
				ClearBGMSource();
				PlayBGMInside(GetNowBGM());
			}
			else
			{
				// 直接BGM_SOURCESを操作してもVolumeが戻ってしまう
				SetBGMVolumeInside();
				SetSEVolumeInside();
			}
		}
		else
		{
			// Newly scheduled sources start at volume 0; this step restores them to the full
			// setting on the frame after the switch.
			if(fFadeVolume != 1f)
			{
				fFadeVolume = 1f;
				SetBGMVolumeInside();
			}
		}

		float fPrevMuteVolume = fMuteVolume;
		// Target is fMuteTo while muted and 1 otherwise, with a step of Time.deltaTime / 0.5 each
		// frame.
		fMuteVolume = GameMath.MoveValue(fMuteVolume, isMute ? fMuteTo : 1f, Time.deltaTime / 0.5f);
		if(fPrevMuteVolume != fMuteVolume)
		{
			SetBGMVolumeInside();
		}
	}

	/// <summary>
	/// 再生中もしくは再生予定のBGMか？
	/// </summary>
	/// <returns><c>true</c>, if the BGM is playing or about to play, <c>false</c> otherwise.</returns>
	/// <param name="ePackID">BGM pack ID.</param>
	public bool IsUseBGM(BGM_PACK_ID ePackID)
	{
		return eBGMPackID == ePackID || eBGMPackNextID == ePackID;
	}

	/// <summary>
	/// イントロが流れてる場合に、強制的にループにシークする。
	/// </summary>
	public void SkipBGMToLoop()
	{
		if(BGMSources[0].isPlaying) {
			// 即調整したいのでprepareを止める
			BGMSources[0].Stop();
			BGMSources[1].Play();
		}
	}
	
	/// <summary>
	/// Polls once per frame until the audio clock reaches startTime, then plays the source unless
	/// the same clip began on a pool source under 0.08 s ago or it is already playing.
	/// </summary>
	IEnumerator _PlayDelayed(AudioSource audioSource, double startTime){
		while(true){
			yield return null;
			if(AudioSettings.dspTime >= startTime){
				// 再生可能になった。
				if(audioSource != null && audioSource.clip != null && !audioSource.isPlaying){
					foreach(var source in SESources){
						// 再生中のものまたはすでに再生されたものと音が重複しないようにする
						// ５音を超えたときにそのSEが流れないのをある程度カバー(0.08秒間隔)
						if(source.isPlaying == true &&
						   source.clip == audioSource.clip &&
						   source.time < 0.08f ){
							yield break;
						}
					}
					audioSource.Play();
				}
				yield break;
			}
		}		
	}
	
	public void PlayBGM(BGM_PACK_ID ePackID, float fDebugLoopCorrect = fLoopCorrectUndefined){
		// Rejects None and anything from Num upward before the request is recorded.
		if( ePackID <= BGM_PACK_ID.None || BGM_PACK_ID.Num <= ePackID )
		{
			return ;
		}

		m_eBGMRequested = ePackID;	// ポーズ解除で再生するBGM

		// The same pack is already playing or pending, so it only resumes paused sources instead
		// of restarting.
		if( GetNowBGM() == ePackID )
		{
			if(isPause[(int)BGM_PACK_ELEMENT.LOOP] == true)
			{
				isPause[(int)BGM_PACK_ELEMENT.LOOP] = false;
				if(isPause[(int)BGM_PACK_ELEMENT.INTRO])
				{
					BGMSources[(int)BGM_PACK_ELEMENT.LOOP].Stop();
					// Time left in the intro, e.g. a 12 s clip paused at 4 s gives 8 s, so the
					// loop begins where the intro ends.
					float timing = BGMSources[(int)BGM_PACK_ELEMENT.INTRO].clip.length - BGMSources[(int)BGM_PACK_ELEMENT.INTRO].time;
					BGMSources[(int)BGM_PACK_ELEMENT.LOOP].PlayDelayed(timing);
				}
				else
				{
					BGMSources[(int)BGM_PACK_ELEMENT.LOOP].Play();
				}
			}
			
			if(isPause[(int)BGM_PACK_ELEMENT.INTRO] == true)
			{
				isPause[(int)BGM_PACK_ELEMENT.INTRO] = false;
				BGMSources[(int)BGM_PACK_ELEMENT.INTRO].Play();
			}
		}
		else
		{
			// A different pack fades out the current one over 0.2 s.
			ChangeBGM(ePackID,0.2f,fDebugLoopCorrect);
		}
	}
	
	// ポーズ中はなにも起こらず、ポーズ解除時に直前のBGMを復帰させる
	public void PlayTempBGM(string name, BGM_PACK_ID ePackID)
	{
		if( BGM_PACK_ID.None <= ePackID && ePackID < BGM_PACK_ID.Num )
		{
			int i;
			bool bFoundName = false;
			for(i=0; i<tempPlayBGMList.Count; i++)
			{
				if(tempPlayBGMList[i].name == name)
				{
					tempPlayBGMList[i].eBGMPackID = ePackID;
					bFoundName = true;
					break;
				}
			}
			if(! bFoundName)
			{
				tempPlayBGMList.Add(new TempPlayBGMList(name, ePackID));
			}

			// Requests the temporary track without changing m_eBGMRequested, so StopTempBGM can
			// return to the normal track later.
			if( ePackID == BGM_PACK_ID.None )
			{
				StopBGMInside(1.0f);
			}
			else
			{
				ChangeBGM(ePackID, 1.0f, fLoopCorrectUndefined);
			}
		}
	}

	public void StopTempBGM(string name, bool isRestore = true)
	{
		int i;
		for(i=0; i<tempPlayBGMList.Count; i++)
		{
			if(tempPlayBGMList[i].name == name)
			{
				tempPlayBGMList.RemoveAt(i);
				break;
			}
		}

		BGM_PACK_ID eBGMPlayID = BGM_PACK_ID.None;
		// With no temporary entries left, the last normal request is restored unless isRestore is
		// false, in which case the music is left as it is.
		if(tempPlayBGMList.Count <= 0)
		{
			if(! isRestore)
			{
				return;
			}
			eBGMPlayID = m_eBGMRequested;
		}
		else
		{
			eBGMPlayID = tempPlayBGMList[tempPlayBGMList.Count-1].eBGMPackID;
		}

		if(eBGMPlayID == BGM_PACK_ID.None)
		{
			StopBGMInside(1.0f);
		}
		else if( eBGMPackNextID != eBGMPlayID )
		{
			// Skipped when the same pack is already pending, which avoids restarting its fade.
			ChangeBGM(eBGMPlayID, 1.0f, fLoopCorrectUndefined);
		}
	}
	
	// ポーズ解除用
	public void PlayBGM(float fFadein = 0.0f)
	{
		fFadeTime = fFadein;

		// Falls back to the newest temporary track when there is no normal request, e.g. after
		// StopBGM.
		BGM_PACK_ID ePackPlayID = m_eBGMRequested;
		if( ePackPlayID <= BGM_PACK_ID.None )
		{
			if(tempPlayBGMList.Count > 0)
			{
				ePackPlayID = tempPlayBGMList[tempPlayBGMList.Count-1].eBGMPackID;
			}
		}

		if( BGM_PACK_ID.None < ePackPlayID && ePackPlayID < BGM_PACK_ID.Num )
		{
			PlayBGM(ePackPlayID, fLoopCorrectUndefined);
		}
	}
	
	public IEnumerator WaitBGMStart(BGM_PACK_ID id, float fWaitTime = 5.0f)
	{
		float fTimeStart = Time.time;
		// Ends when the pack actually starts playing, or after fWaitTime seconds (5 by default)
		// even if it never does.
		while( eBGMPackID != id && Time.time < fTimeStart + fWaitTime )
		{
			yield return null;
		}
	}
	
	public void PauseBGM(float fFadeoutTime = 0.0f)
	{
		// Marks only sources that are playing and not yet paused, so a second call does not
		// overwrite the flags PlayBGM uses to resume.
		for(int ePackElement = 0; ePackElement < BGMSources.Length; ePackElement++)
		{
			if (BGMSources[ePackElement].isPlaying == true &&
				isPause[ePackElement] == false)
			{
				BGMSources[ePackElement].Pause();
				isPause[ePackElement] = true;
			}
		}
		
		// Stored as the fade time for the next music change handled by ApplyVolume.
		fFadeTime = fFadeoutTime;
	}

	public void MuteBGM(bool _isMute, float fMuteVolume = 0.0f )
	{
		isMute = _isMute;
		fMuteTo = fMuteVolume;
	}

	public bool IsMuteFinish()
	{
		// Done once the mute level is within 0.001 above the target, e.g. target 0.3 counts as
		// finished below 0.301.
		return fMuteVolume < (fMuteTo + 0.001f);
	}

	public void StopBGM(float fFadeoutTime = 1.0f)
	{
		m_eBGMRequested = BGM_PACK_ID.None;
		StopBGMInside(fFadeoutTime);
	}

	private void StopBGMInside(float fFadeoutTime = 1.0f)
	{
		ChangeBGM(BGM_PACK_ID.Stop, fFadeoutTime, fLoopCorrectUndefined);
	}

	public void SetBGMVolume(float fVolume)
	{
		// Rounds to the nearest whole percent, e.g. 0.456 becomes 45.6 + 0.5 = 46.1, stored as 46.
		ClientSettingData.Instance.unBGMVolume = (uint)(Mathf.Clamp01(fVolume) * 100.0f + 0.5f);
		SetBGMVolumeInside();
	}

	private void SetBGMVolumeInside()
	{
		for(int i = 0; i < BGMSources.Length; i++)
		{
			// Setting, fade and mute factors multiplied, e.g. 0.8 × 0.5 × 1 gives 0.4.
			float fTmpBGMVolume = (fBgmVolume * fFadeVolume * fMuteVolume);
			BGMSources[i].volume = Mathf.Clamp01(fTmpBGMVolume);
		}
	}
	
	/// <summary>
	/// Pitchをセット
	/// </summary>
	/// <param name="fPitch">ピッチ</param>
	public void SetBGMPitch(float fPitch)
	{
		for(int i = 0; i < BGMSources.Length; i++)
		{
			BGMSources[i].pitch = fPitch;
		}
	}

	private bool PlayBGMInside(BGM_PACK_ID ePackID){
		// stop -> none
		if(ePackID == BGM_PACK_ID.Stop){
			ePackID = BGM_PACK_ID.None;
		}

		if ( ePackID == BGM_PACK_ID.None )
		{
			ClearBGMSource();
		}
		else if(!PlayBGM_IfReadFinished(ePackID))
		{
			return false;
		}

		// Clearing the pending ID ends the fade in ApplyVolume on the next frame.
		eBGMPackID = ePackID;
		eBGMPackNextID = BGM_PACK_ID.None;
		return true;
	}

	private bool PlayBGM_IfReadFinished(BGM_PACK_ID ePackID)
	{
		ResourceManager<BGMResourceData, BGMResourceData>.ResourceReadAsync reader = BGMReader.Instance.Get((int)ePackID);

		if( reader.isFinish == false)
		{
			return false;
		}

		// Both sources are restarted against one dspTime value, so the intro and the loop share a
		// time base.
		ClearBGMSource();
		double startTime = AudioSettings.dspTime;

		float preparingGap = _PlayBGM_Intro(reader, startTime);
		float delayTime = 0f;
		if(preparingGap != 0f){
			if(fLoopCorrect == fLoopCorrectUndefined)
			{
				// Fetched once per change, since ChangeBGM resets fLoopCorrect to the undefined
				// marker.
				fLoopCorrect = GetLoopCorrect(ePackID);
			}
			delayTime = preparingGap;
			if(fLoopCorrect > 0f)
			{
				// 直前のBGMに回り込まれないようにするための差分
				delayTime -= fLoopCorrect;
			}
		}
		_PlayBGM_Loop(reader, startTime + delayTime);
		return true;
	}

	/// <returns>The length of the intro clip, or 0 if it is not playing.</returns>
	/// <param name="reader">Reader.</param>
	/// <param name="startTime">Start time.</param>
	private float _PlayBGM_Intro(ResourceManager<BGMResourceData, BGMResourceData>.ResourceReadAsync reader, double startTime){
		float clipLength = 0f;
		if( reader.resource.intro != null ){
			_SchedulePlay(BGM_PACK_ELEMENT.INTRO, reader.resource.intro, startTime);
			// The intro length counts only when the source reports playing; otherwise the loop is
			// scheduled at startTime itself.
			if(BGMSources[(int)BGM_PACK_ELEMENT.INTRO].isPlaying){
				clipLength = BGMSources[(int)BGM_PACK_ELEMENT.INTRO].clip.length;
			}
		}
		return clipLength;
	}

	/// <param name="reader">Reader.</param>
	/// <param name="startTime">Start time.</param>
	private void _PlayBGM_Loop(ResourceManager<BGMResourceData, BGMResourceData>.ResourceReadAsync reader, double startTime){
		if( reader.resource.loop != null ){
			_SchedulePlay(BGM_PACK_ELEMENT.LOOP, reader.resource.loop, startTime );
		}
	}

	private void _SchedulePlay(BGM_PACK_ELEMENT bgm, AudioClip clip, double startTime){
		var source = BGMSources[(int)bgm];
		source.clip = clip;
		// Silent until ApplyVolume restores the volume on the next frame, which avoids a burst at
		// full volume before the fade factor resets.
		source.volume = 0f;
		source.PlayScheduled(startTime);
		source.SetScheduledStartTime(startTime);
	}

	private void ClearBGMSource()
	{
		// Does nothing when no pack is current, so the second call during a switch has no effect;
		// it also resets any pitch set by SetBGMPitch.
		if( eBGMPackID != BGM_PACK_ID.None )
		{
			eBGMPackID = BGM_PACK_ID.None;

			for(int i = 0; i < BGMSources.Length; i++)
			{
				BGMSources[i].pitch = 1;
				BGMSources[i].Stop();
				BGMSources[i].clip = null;
				isPause[i] = false;
			}
		}
	}

	void ChangeBGM(BGM_PACK_ID ePackID, float fChangeTime, float _fLoopCorrect = fLoopCorrectUndefined)
	{
		// Only records the request; Update performs the fade and the switch, so the new pack does
		// not start within this call.
		fFadeTime = fChangeTime;
		eBGMPackNextID = ePackID;
		fLoopCorrect = _fLoopCorrect;
	}

	//---------------------------------------

	public AudioClip SearchSEFromName(string name)
	{
		foreach(AudioClip se in SEData)
		{
			if(se != null)
			{
				// Case-insensitive; the first matching clip in SE wins, and null is returned when
				// none matches.
				if(string.Compare(se.name,name, true) == 0)
				{
					return se;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="eSE_ID">再生するSE</param>
	/// <param name="fPitch">ピッチ</param>
	/// <param name="isLoop">ループ指定</param>
	/// <param name="fDelay">再生開始タイミング調整</param>
	public void PlaySE(SE_ID eSE_ID, float fPitch = 1.0f, bool isLoop = false, float fDelay = 0.0f)
	{
		if( eSE_ID < SE_ID.ID_Start || SE_ID.NUM <= eSE_ID )
		{
			return ;
		}
		
		// The enum value indexes SE directly, so the array order has to follow SE_ID.
		PlaySE(SEData[(int)eSE_ID], fPitch, isLoop, fDelay);
	}
	
	/// <summary>
	/// SE停止
	/// </summary>
	/// <param name="eSE_ID">停止するSE</param>
	public void StopSE(SE_ID eSE_ID)
	{
		if( eSE_ID < SE_ID.ID_Start || SE_ID.NUM <= eSE_ID )
		{
			return ;
		}
		StopSE(SEData[(int)eSE_ID]);
	}
	/// <summary>
	/// SE停止
	/// </summary>
	/// <param name="se">停止するSE</param>
	public void StopSE(AudioClip se)
	{
		// ループ再生音が止まるかも。
		foreach(AudioSource source in SESources){
			if(source.clip == se )
			{
				source.clip = null;
				source.Stop();
			}
		}
	}
	
	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="se">再生するSE</param>
	/// <param name="fPitch">ピッチ</param>
	/// <param name="isLoop">ループ指定</param>
	/// <param name="fDelay">再生開始タイミング調整</param>
	public void PlaySE(AudioClip se, float fPitch = 1.0f, bool isLoop = false, float fDelay = 0.0f)
	{
		if(se != null) {
			
			// Drops the request when the same clip started on any source less than 0.08 s ago, so
			// many calls in one burst do not stack.
			foreach(AudioSource source in SESources){
				// 再生中のものまたはすでに再生されたものと音が重複しないようにする
				// ５音を超えたときにそのSEが流れないのをある程度カバー(0.08秒間隔)
				if(source.isPlaying == true &&
				   source.clip == se &&
				   source.time < 0.08f ){
					return;
				}
			}
			
			// Takes the first idle source; when all 16 are busy the effect is silently skipped.
			foreach(AudioSource source in SESources){
				if(!source.isPlaying){
					source.clip = se;
					source.pitch = fPitch;
					source.loop = isLoop;
					// Undoes the mute PreLoadSE puts on a source.
					source.mute = false;
					if(fDelay > 0.001f){
						source.PlayDelayed(fDelay);
					}
					else{
						source.Play();
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// SEをロードしておく（SESources[]の容量の都合上、早いもの勝ちで空いている分のみセットできる）
	/// </summary>
	/// <param name="eSE_ID"></param>
	public void PreLoadSE(SE_ID eSE_ID)
	{
		if( eSE_ID < SE_ID.ID_Start || SE_ID.NUM <= eSE_ID )
		{
			return ;
		}
		PreLoadSE(SEData[(int)eSE_ID]);
	}
	
	/// <summary>
	/// SEをロードしておく
	/// </summary>
	/// <param name="se">ロードするSE</param>
	public void PreLoadSE(AudioClip se)
	{
		if(se != null) {
			// Plays the clip muted on the first idle source, which keeps that source busy until
			// the clip ends.
			foreach(AudioSource source in SESources){
				if(!source.isPlaying){
					source.clip = se;
					source.loop = false;
					source.mute = true;
					source.Play ();
					break;
				}
			}
		}
	}
	
	public void StopSE()
	{
		// Clears every pool source, including looping effects and ones used by PreLoadSE.
		foreach(AudioSource source in SESources){
			source.clip = null;
			source.Stop();
		}
	}

	public void SetSEVolume(float fVolume)
	{
		ClientSettingData.Instance.unSEVolume = (uint)( Mathf.Clamp01(fVolume) * 100.0f + 0.5f);
		SetSEVolumeInside();
	}

	private void SetSEVolumeInside()
	{
		foreach(AudioSource source in SESources)
		{
			// Every pool source gets the same level, so per-effect volumes do not survive a
			// settings change.
			source.volume = Mathf.Clamp01(fSEVolume);
		}
	}

	//---------------------------------------

	/// <summary>
	/// ボイス再生
	/// </summary>
	/// <param name="index">再生するボイス</param>
	public void PlayVoice(int index)
	{
		if( index < 0 || Voice.Length <= index ){
			return ;
		}

		// Only one voice plays at a time; a new one cuts the previous clip off.
		VoiceSource.Stop();
		VoiceSource.clip = Voice[index];
		VoiceSource.Play();
	}
	
	/// <summary>
	/// ボイス再生
	/// </summary>
	/// <param name="index">再生するボイス</param>
	public void PlayVoiceAndDucking(int index)
	{
		// Starts the coroutine by its string name, passing index as its only argument.
		StartCoroutine("PlayVoiceDuckingBGM", index);
	}
	
	/// <summary>
	/// ボイス停止
	/// </summary>
	public void StopVoice()
	{
		VoiceSource.Stop();
		VoiceSource.clip = null;
	}
	
	/// <summary>
	/// ボイス音量設定
	/// </summary>
	/// <param name="fVolume">音量</param>
	public void SetVoiceVolume(float fVolume)
	{
		// Applies to the voice source only and is not written to ClientSettingData.
		VoiceSource.volume = Mathf.Clamp01(fVolume);
	}

	//---------------------------------------
	
	public float GetLoopCorrect(BGM_PACK_ID ePackID)
	{
		if(ConstData.Instance != null)
		{
			if(ConstData.Instance.bgmResource != null)
			{
				int nNo = (int) ePackID;
				if(ConstData.Instance.bgmResource[nNo] != null)
				{
					// Scales the configured value by 0.01, e.g. 5 becomes 0.05; 0 is returned when
					// the data or the entry is missing.
					return ConstData.Instance.bgmResource[nNo].loopCorrect * 0.01f;
				}
			}
		}
		
		return 0f;
	}

	[System.Diagnostics.Conditional("STEALTH_PLAY")]
	private void ReOrderLoop(){
	}

	[System.Diagnostics.Conditional("STEALTH_PLAY")]
	private void PreparePlayDelay(AudioSource rPrepare, AudioSource rPlaying){
			// Time until the playing clip ends minus the loop correction, used as an offset from
			// the current audio clock.
			float beforeTime = rPlaying.clip.length - rPlaying.time - fLoopCorrect;
			double currentTime = AudioSettings.dspTime;
			rPrepare.PlayScheduled(currentTime + beforeTime);
			rPrepare.SetScheduledStartTime(currentTime + beforeTime);
	}
}
