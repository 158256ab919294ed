/*
 * Controls the battle background as a scene singleton. Awake requests the stage's background, and
 * a coroutine loads the shared texture and four meshes. Each frame it eases an enemy-present tint
 * and a dark rate, which cross-fades the original sky and far/near layers into the plain
 * background after a clear. It also slides the parent to a camera height interpolated from the
 * current enemy line count. SetID only records a request; Update starts the load when no read is
 * in progress.
 */
using UnityEngine;
using System.Collections;

public class BattleBG : MonoBehaviour {
	public GameObject parentObj;
	public MeshFilter meshSky;
	public MeshFilter meshBGFar;
	public MeshFilter meshBGNear;
	public MeshFilter meshNormalBG;
	public EffectSwingTexture2 renderSky;
	public EffectSwingTexture2 renderBGFar;
	public EffectSwingTexture2 renderBGNear;
	public EffectSwingTexture2 renderNormalBG;
	public EffectSwingTexture renderAura;
	public GameObject objMiasmaEffect;
	/// <summary>
	/// Indexed by line count minus one; it needs at least one entry.
	/// </summary>
	public float[] lineCameraY;
	public Color colorEnemyDisp = new Color(0.5f, 0.5f, 0.5f, 1f);
	
	public bool isClear = false;
	public bool isEnemyExist = false;
	private bool isReading = false;
	/// <summary>
	/// The loaded ID and the requested ID differ while a new background is pending; Update compares
	/// them to decide whether to start another read.
	/// </summary>
	private int m_nReadedID = 0;
	private int m_nReadRequestID = 0;
	private ConstBattleBG battleBGData = null;	// キャッシュ
	private float fEnemyExistRate = 0;		/** 敵の存在率 */
	private Color colorBG;
	
	// この値で背景の暗さを変えます。
	public float fDarkRate = 1;
	
	// singleton.
	private static BattleBG instance = null;
	public static BattleBG Instance
	{
		get { return instance; }
	}
	/** 消去が終わったか */
	public bool isClearComplete
	{
		get{
			return (fDarkRate < 0.001f);
		}
	}
	//-------------------------------------------------------------------------------
	//! @brief	awake.
	//-------------------------------------------------------------------------------
	void Awake ()
	{
		instance = this;
		
		m_nReadRequestID = GameWorkData.Instance.stage.GetStageBGID();
		battleBGData = GameWorkData.Instance.stage.GetStageBGData();
		// isReading stops Update from starting a second, overlapping read before this one
		// finishes.
		isReading = true;
		StartCoroutine(ReadData(m_nReadRequestID));
	}

	void OnDestroy ()
	{
		instance = null;
	}

	//-------------------------------------------------------------------------------
	//! @brief	update.
	//-------------------------------------------------------------------------------

	void Update () {
		if(battleBGData != null
			&& objMiasmaEffect != null)
		{
			objMiasmaEffect.SetActive(!battleBGData.isNoEffect);
		}
		
		// Enemy presence, set by AnimationEnemyAppear, darkens the background towards
		// colorEnemyDisp.
		fEnemyExistRate = GameMath.MoveValue( fEnemyExistRate, isEnemyExist? 1f : 0f, Time.deltaTime/1f );
		colorBG = Color.Lerp( Color.white, colorEnemyDisp, fEnemyExistRate );
			
		bool isClear2 = isClear;
		// Clearing is suppressed when there is no plain background mesh or the stage data forbids
		// it.
		if(meshNormalBG == null
			|| (battleBGData != null && battleBGData.isNoClearBG)){
			// 初回evilの時は消さない
			isClear2 = false;
		}

		if(isClear2 && BattleMain.Instance.effectManager.IsInBossDestroyEffect())
		{
			// ボス撃破演出中は消すのを遅らせる
			isClear2 = false;
		}
		
		fDarkRate = GameMath.MoveValue(fDarkRate, isClear2? 0f : 1f, Time.deltaTime/3f);

		if( !isReading && m_nReadRequestID != m_nReadedID )
		{
				isReading = true;
				StartCoroutine( ReadData( m_nReadRequestID ) );
		}
		
		// ＢＧ（原色）
		renderSky.color = new Color( colorBG.r, colorBG.g, colorBG.b, fDarkRate );
		renderBGFar.fSwingPowerRate = fDarkRate;
		renderBGFar.color = colorBG;
		renderBGNear.fSwingPowerRate = fDarkRate;
		renderBGNear.color = colorBG;
		if( renderAura != null )
		{
			renderAura.fAlphaRate = fDarkRate;
		}
		// ＢＧ（消去後）
		renderNormalBG.color = new Color(1,1,1,1-fDarkRate);
		
		// Each set of layers is disabled once fully transparent, with small thresholds against
		// float residue.
		bool isNormalBGOpacity = fDarkRate < 0.9999f;
		bool isNormalOriginOpacity = fDarkRate > 0.0001f;
		
		renderSky.enabled = isNormalOriginOpacity;
		renderBGFar.enabled = isNormalOriginOpacity;
		renderBGNear.enabled = isNormalOriginOpacity;
		if( renderAura != null )
		{
			renderAura.enabled = isNormalOriginOpacity;
		}
		renderNormalBG.enabled = isNormalBGOpacity;
		
		float fLineNum = EnemySet.Instance.fLineNum;
		if(fLineNum < 1f){
			fLineNum = 1f;
		}
		// With fLineNum=2.5, base index 1, next index 2 and rate 0.5 give the midpoint of those
		// two heights. At 1 or below, index 0 is used exactly. The next index is clamped to the
		// last entry.
		int nBaseNum = (int)fLineNum;
		float fRate = fLineNum - nBaseNum;
		
		nBaseNum--;
		if(nBaseNum < 0){
			nBaseNum = 0;
		}
		int nNextNum = nBaseNum + 1;
		if(nNextNum >= lineCameraY.Length){
			nNextNum = lineCameraY.Length-1;
		}
		
		float fCameraY = lineCameraY[nBaseNum] + (lineCameraY[nNextNum] - lineCameraY[nBaseNum] ) * fRate;
		
		parentObj.transform.localPosition = new Vector3( 0, fCameraY, 0 );
	}
	
	public void InitEnemyExistRate()
	{
		fEnemyExistRate = isEnemyExist? 1f : 0f;
	}
	//-------------------------------------------------------------------------------
	//! @brief	データを読み込む
	//-------------------------------------------------------------------------------
	private IEnumerator ReadData(int nID){
		if( BattleBGReader.Instance != null )
		{
			if(nID == m_nReadedID){
				// 新規データなし
				isReading = false;
				yield break;
			}
			
			// 背景オブジェクトリソースと画像リソースを読み込む
			ResourceManager<BattleBGResourceData, BattleBGResourceData>.ResourceReadAsync reader = BattleBGReader.Instance.Get( nID );
			while(!reader.isFinish){
				yield return null;
			}
			if(reader.resource != null){
				Texture2D tex = reader.resource.texture;
				
				renderSky.texture = tex;
				renderBGFar.texture = tex;
				renderBGNear.texture = tex;
				renderNormalBG.texture = tex;
				
				// Mesh slots map as 0 near, 1 far, 2 sky and 3 plain background, all sharing one
				// texture.
				meshSky.sharedMesh = reader.resource.mesh[2];
				meshBGFar.sharedMesh = reader.resource.mesh[1];
				meshBGNear.sharedMesh = reader.resource.mesh[0];
				meshNormalBG.sharedMesh = reader.resource.mesh[3];
			}

			// The ID is recorded even when the resource is null, so a failed load is not retried.
			m_nReadedID = nID;
			isReading = false;
		}
	}
	
	public void SetID(int nID)
	{
		m_nReadRequestID = nID;
		// IDs of zero or less clear the cached stage data, so Update stops toggling the miasma
		// effect and the no-clear check.
		if(m_nReadRequestID > 0){
			battleBGData = ConstData.Instance.battleBG[m_nReadRequestID];
		}else {
			battleBGData = null;
		}
	}
	/** 背景IDを取得する */
	public int GetID() { return m_nReadRequestID; }
}
