/*
 * Drives a talk window that types out a message a few characters at a time beside up to two
 * speaker faces, one left and one right. SetFace and CreateFace fill the two face slots, and
 * SetMessage resets timing and loads the text, which UpdateMessage measures. Each frame, OnUpdate
 * marks the speaking side active, advances a timer unless a face is still animating, and widens
 * the visible length. A click or the auto-advance timer calls OnClickFade. Its first call shows
 * the full text, and a later call marks the message finished and logs it to the talk history once.
 */
using UnityEngine;
using System.Collections;

public class ScriptTalkWin : ExMonoBehaviour
{
	public GameObject	prefabTalkFace;

	public GameObject	objectText;
	private string		__message;
	private int			nMessageLength;
	private float		fTime;
	private int			nPrevLength;
	
	public enum TalkFaceLocate{
		None	= -1,
		Left,
		Right,
		Num,
		
		Both,
	}
	private TalkFaceLocate m_eTalkLocate = TalkFaceLocate.None;
	
	/// <summary>
	/// Slot 0 holds the left face and slot 1 the right, matching the Left and Right values.
	/// </summary>
	private ScriptTalkFace[]	faceObject = new ScriptTalkFace[2];

	public bool				isFinish;
	private bool            isSentHistory;
	
	public ScriptTalkWin()
	{
		faceObject.Clear();
		
		Reset();
		// Set after Reset, which clears it, so a fresh window counts as finished before any
		// message arrives.
		this.isFinish = true;
	}
	
	public string message
	{
		get { return __message; }
		set {
			__message = value;
			// Every assignment restarts typing from zero characters.
			UpdateMessage();
		}
	}
	
	public void Reset()
	{
		fTime = 0.0f;
		nPrevLength = 0;
		this.isFinish = false;
        this.isSentHistory = false;
	}
	
	public void EraseFace(TalkFaceLocate locate)
	{
		if( faceObject[(int)locate] != null ){
			faceObject[(int)locate].Erase();
			faceObject[(int)locate] = null;
		}
	}
	
	public void CreateFace(TalkFaceLocate locate,string szFaceName,int nFaceID, bool isBattleCeremony = false)
	{
		if( faceObject[(int)locate] != null ){
			// A slot is reused only when both the ID and the name match; otherwise it is erased
			// and rebuilt.
			if( faceObject[(int)locate].faceID != nFaceID 
				|| faceObject[(int)locate].faceName != szFaceName )
			{
				EraseFace(locate);
			}
		}
		
		if( faceObject[(int)locate] == null ){
			// An ID of 0 or below just leaves the slot empty.
			if( nFaceID > 0 ){
				GameObject obj = (GameObject)Instantiate( prefabTalkFace );
				obj.name = string.Format("TalkFace_{0}", nFaceID);
				obj.transform.parent = this.transform;
				obj.SetLayerChildAll(this.gameObject, 0);
				obj.transform.localRotation = Quaternion.identity;
				
				if(isBattleCeremony){
					obj.transform.localScale = new Vector3(1f, 1f, 1f);
				}

				ScriptTalkFace script = obj.GetComponent<ScriptTalkFace>();
				script.faceName = szFaceName;
				script.faceID = nFaceID;
				switch (nFaceID)
				{
				case 219:
				case 221:
				case 222:
				case 223:
				case 224:
				case 225:
					script.SetFaceBack(ScriptTalkFace.Back.Red);
					break;
				case 9999:
					script.faceIcon.enabled = false;
					break;
				default:
					break;
				}

				switch(locate){
				case TalkFaceLocate.Left:
					obj.transform.localPosition = new Vector3( -1.65f, 2.5f, 0.5f );
					script.fAnimeMove = -3.0f;
					break;
				case TalkFaceLocate.Right:
					obj.transform.localPosition = new Vector3( 1.65f, 2.5f, 0.5f );
					// Right mirrors Left on x, and fAnimeMove takes the matching sign.
					script.fAnimeMove = 3.0f;
					break;
				default:
					break;
				}
				
				faceObject[(int)locate] = script;
			}
		}
	}
	
	public void SetPos(Vector2 pos)
	{
		transform.localPosition = new Vector3(pos.x, pos.y, 5f);
	}
	
	public TalkFaceLocate SetFace(TalkFaceLocate locate,int nFaceID,string szName, bool isBattleCeremony = false)
	{
		if (locate == TalkFaceLocate.None) {
			// With no side given, the face is looked up by ID and name. If neither slot matches,
			// None is returned and nothing is created.
			for (int nIdx = 0; nIdx < 2; ++nIdx) {
				if (faceObject[nIdx] != null &&
					faceObject[nIdx].faceID == nFaceID &&
					faceObject[nIdx].faceName == szName) {
					locate = (TalkFaceLocate)nIdx;
					break;
				}
			}
		}
		// Both and Num fall outside this range, so they create no face.
		if (locate >= 0 && locate < TalkFaceLocate.Num) {
			CreateFace(locate,szName,nFaceID, isBattleCeremony);
		}
		
		return locate;
	}
	
	public void ChangeFace(TalkFaceLocate locate,int nFaceID)
	{
		if( faceObject[(int)locate] == null ){
			return;
		}
		faceObject[(int)locate].faceID = nFaceID;
	}
	
	public void SetMessage(TalkFaceLocate locate,string szMessage)
	{
		Reset();
		message = szMessage;
		m_eTalkLocate = locate;
	}

	private void SetFaceStatus(TalkFaceLocate locate, ScriptTalkFace.Status status)
	{
		if (faceObject[(int)locate] != null) { faceObject[(int)locate].status = status; }
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		// A higher auto speed shortens the wait; unAutoSpeed 40 gives 5 - 2 + 0.1 = 3.1 seconds.
		fAutoScrollTime = 5.0f - (((float)ClientSettingData.Instance.unAutoSpeed) / 20.0f) + 0.1f;
	}

	private float fAutoScrollTime;

	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		switch (m_eTalkLocate) {
		case TalkFaceLocate.Left:
			SetFaceStatus(TalkFaceLocate.Left, ScriptTalkFace.Status.Active);
			SetFaceStatus(TalkFaceLocate.Right, ScriptTalkFace.Status.NotActive);
			break;
		case TalkFaceLocate.Right:
			SetFaceStatus(TalkFaceLocate.Left, ScriptTalkFace.Status.NotActive);
			SetFaceStatus(TalkFaceLocate.Right, ScriptTalkFace.Status.Active);
			break;
		case TalkFaceLocate.Both:
			SetFaceStatus(TalkFaceLocate.Left, ScriptTalkFace.Status.Active);
			SetFaceStatus(TalkFaceLocate.Right, ScriptTalkFace.Status.Active);
			break;
		default:
			SetFaceStatus(TalkFaceLocate.Left, ScriptTalkFace.Status.Normal);
			SetFaceStatus(TalkFaceLocate.Right, ScriptTalkFace.Status.Normal);
			break;
		}

		bool isAnime = false;
		foreach(ScriptTalkFace face in GetFaceList()){
			if (face.isAnime()) {
				isAnime = true;
			}
		}

		// Typing pauses while any face is still animating.
		if( isAnime == false )
		{
			bool isSpeed = false;
			
			if(ProgressManager.IsTutorialFinished()
				&& ((float)ClientSettingData.Instance.unWaitSpeed < 100))
			{
				// unWaitSpeed 50 doubles the rate (1 + 50/50 = 2). Values of 100 or more are
				// handled below by showing everything at once.
				fTime += GameMath.DeltaTime() * (1 + ((float)ClientSettingData.Instance.unWaitSpeed / 50.0f));
				
				isSpeed = true;
			}
			
			if(isSpeed == false)
			{
				fTime += GameMath.DeltaTime();
			}
		}

		// Shows twenty characters per second of timer, so 0.5 s shows 10 characters, capped at the
		// message length.
		int nLen = (int)(fTime*20.0f);
		if( nLen >= nMessageLength ){
			nLen = nMessageLength;
		}

		if(ProgressManager.IsTutorialFinished()
			&& ((float)ClientSettingData.Instance.unWaitSpeed >= 100))
		{
			nLen = nMessageLength;
		}

		// The shown length only grows, so a smaller value never shortens the text.
		if( nLen > nPrevLength ){
			objectText.GetComponent<KTUIDrawFont>().dispLength = nLen;
			nPrevLength = nLen;
		}

		// すべて表示状態でしばらくすると押したことにする
		if (ProgressManager.IsTutorialFinished()
			&& (float)ClientSettingData.Instance.unAutoSpeed > 0f
			&& nPrevLength == nMessageLength) {
			// Counts down only while the whole message is visible and auto-advance is on, then
			// acts as a click and rearms.
			fAutoScrollTime -= GameMath.DeltaTime();
			if (fAutoScrollTime < 0f) {
				fAutoScrollTime = 5.0f - (((float)ClientSettingData.Instance.unAutoSpeed) / 20.0f) + 0.1f;
				OnClickFade();
			}
		}
	}

	/// <summary>
	/// Calls to this method are compiled in only when DEBUG_NAVIGATION is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_NAVIGATION")]
	private void DebugForceFinishAnime() {
		if (!GameController.Instance.isChangingScene) {
			OnClickFade();
		}
	}
	
	private void UpdateMessage()
	{
		objectText.GetComponent<KTUIDrawFont>().dispLength = 0;
		objectText.ChangeText(message);
		// The font component reports the full length of the new text, which caps nLen in OnUpdate.
		nMessageLength = objectText.GetComponent<KTUIDrawFont>().totalLength;
		fTime = 0.0f;
	}

	public override void OnMouseEvent_MouseDown( MouseManager_EventParam p )
	{
		// Clicks are ignored while the talk history, story option or skip popup is open, or while
		// the battle ceremony shows its story option.
		if(ScriptObjectMain.Instance == null 
			|| (ScriptObjectMain.Instance.m_objTalkHistoryList == null 
			&& ScriptObjectMain.Instance.m_objStoryOption == null 
			&& ScriptObjectMain.Instance.m_isSkipPopup == false))
		{
			if(HomeMain.Instance == null
				|| HomeMain.Instance.objBattleCeremony == null
				|| HomeMain.Instance.objBattleCeremony.GetComponent<BattleCeremony>().m_objStoryOption == null)
			{
				OnClickFade();
			}
		}
	}
	
	private void OnClickFade()
	{
		if(ScriptObjectMain.Instance != null)
		{
			if(ScriptObjectMain.Instance.m_objTalkHistoryList != null 
				|| ScriptObjectMain.Instance.m_objStoryOption != null
				|| ScriptObjectMain.Instance.m_isSkipPopup == true)
			{
				return;
			}
		}
		
		if(HomeMain.Instance != null
			&& HomeMain.Instance.objBattleCeremony != null
			&& HomeMain.Instance.objBattleCeremony.GetComponent<BattleCeremony>().m_objStoryOption != null)
		{
			return;
		}
		
		foreach(ScriptTalkFace face in GetFaceList()){
			face.FinishAnime();
		}
		
		
		// まだ最後まで表示しきっていないとき
		if(nPrevLength < nMessageLength)
		{
			// そのまま表示する残り時間を減らす
			fAutoScrollTime = 5.0f - (((float)ClientSettingData.Instance.unAutoSpeed) / 20.0f) + 0.1f;
			
			// メッセージ送り
			fTime = nMessageLength;
		}
		else
		{
			// Reached on the click after the text is fully shown. An unfinished message instead
			// jumps fTime to at least its length, and since nLen is fTime times 20, the next
			// update reaches the end.
			this.isFinish = true;

			// isSentHistory, cleared by Reset, keeps repeated clicks on one message from logging
			// it twice.
			if (ScriptController.Instance != null && ScriptController.Instance.m_cStoryTalkHistory != null && !this.isSentHistory)
			{
				TalkFaceLocate location		= m_eTalkLocate;
				string message				= this.message;

				string faceName				= string.Empty;
				if (location >= 0 && location < TalkFaceLocate.Num && faceObject[(int)location] != null)
				{
					faceName = faceObject[(int)location].faceName;
				}

				bool isPlayer				= false;
				// A speaker with no face name is logged as the player's own line.
				if (string.IsNullOrEmpty(faceName))
				{
					isPlayer				= true;
				}

				if (!string.IsNullOrEmpty(message))
				{
					faceName				= faceName ?? string.Empty;
					StoryTalkHistoryData data = new StoryTalkHistoryData(faceName, message, isPlayer);
					ScriptController.Instance.m_cStoryTalkHistory.Add(data);
					this.isSentHistory		= true;
				}
			}
		}
	}
	
#region Utility

	System.Collections.IEnumerable GetFaceList()
	{
		for( int i=0; i < faceObject.Length; i++ ){
			if( faceObject[i] != null ){
				yield return faceObject[i];
			}
		}
	}

	public int GetFace( TalkFaceLocate locate )
	{
		if(faceObject[(int)locate] != null)
		{
			return faceObject[(int)locate].faceID;
		}
		
		// 0 means the slot is empty.
		return 0;
	}
	#endregion
}
