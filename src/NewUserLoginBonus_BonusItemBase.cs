using UnityEngine;

/// <summary>
///  ログインボーナスの１項目ベースクラス
/// </summary>
public class NewUserLoginBonus_BonusItemBase : MonoBehaviour {
    public ItemIcon			        itemIcon		= null;
    public GameObject               playerFace      = null;
    public KTUISpriteAnime_Stone    stoneAnime      = null;         // 岩
    public KTUIDrawFont             objNum          = null;
    public GameObject               objEffectParent = null;
    public GameObject               objStamp        = null;         // 済スタンプ
    public GameObject               objFrame        = null;
    public GameObject				objDisable		= null;
    public WarGodFrame				wargodIcon		= null;	//武将データ

    protected int                   nIndex          = 0;
    protected bool                  isEnable        = false;
    protected bool                  isActive        = false;
	public int						nType			= -1;
	public int						nID				= -1;
	private AudioClip				aPlaySound		= null;
	private float					fTimeTotal		= 0.0f;

	/// <summary>
	/// Set the specified _nIndex.
	/// </summary>
	/// <param name="_nIndex">N index.</param>
	public void Set(int _nIndex) {
        // Init resets the active state, so Set must come before Activate or the claimed state is
        // lost.
        nIndex = _nIndex;
        Init();
    }
	
	/// <summary>
	/// Determines whether this instance is enable.
	/// </summary>
	/// <returns><c>true</c> if this instance is enable; otherwise, <c>false</c>.</returns>
    public bool IsEnable() {
        return isEnable;
    }
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	protected virtual void Init() {
        isActive = false;
		objDisable.SetActive(false);
        stoneAnime.isEnableAnime	= false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		// The stone animation follows isActive every frame, overriding whatever Init or Activate
		// set directly.
		stoneAnime.isEnableAnime	= isActive;
		if(aPlaySound!=null) {
			fTimeTotal+=GameMath.DeltaTime();
			// The get sound is held 0.7 seconds to line up with the effect, and fTimeTotal is
			// never reset, so a second sound would play at once.
			if(fTimeTotal>0.7f) {
				SoundManager.Instance.PlaySE(aPlaySound,1,false,0);
				aPlaySound	= null;
			}
		}
	}
	
	/// <summary>
	/// Activate the specified prefabEffect and se.
	/// </summary>
	/// <param name="prefabEffect">Prefab effect.</param>
	/// <param name="se">Se.</param>
	public void Activate(GameObject prefabEffect, AudioClip se) {
        // Only the first call has effect; later calls with or without sound are ignored.
        if(!isActive) {
            isActive    = true;
			// A sound means today's reward: play the get effect; no sound means an earlier day:
			// show only the claimed stamp.
			if(se!=null){
	            GameObject      objEffect   = GameObject.Instantiate(prefabEffect)as GameObject;
	            objEffect.ToChildObject(objEffectParent);
	            objEffect.transform.localPosition   = Vector3.zero;
	            objEffect.transform.localScale = new Vector3(0.01f,0.01f,1f);
	            EffectSpriteStudio  ssEffect  = objEffect.AddComponent<EffectSpriteStudio>();
	            ssEffect.Play(EffectSpriteStudio.AnimationType.Start);
				aPlaySound	= se;
	            ssEffect.isAutoDelete = false;
			}else{
				objStamp.SetActive(true);
			}
            objDisable.SetActive(true);
            stoneAnime.isEnableAnime    = true;
        }
    }
}
