/*
 * Drives the on-screen piece for one party slot: it shows a battle player's face, job icon, HP
 * bar, cost, weapon, status markers and route label. OnAwake finds the named child objects under
 * "Frame" and "Dummy", then OnStart and every OnUpdate call UpdateIcon to redraw them from the
 * current data. Assigning battlePlayerData runs OnBattlePlayerDataChange, then UpdateChildActive,
 * then renames the dummy object. Visibility changes wait until OnStart has set isStart. A piece
 * with no Weapon child skips all weapon handling, because rendererWeapon stays null.
 */
using UnityEngine;

public class PlayerPieceBase : ExMonoBehaviour
{
	//=========================================================================
	//  メンバ変数 

	public GameObject           objFrame    { get; private set; }
	/// <summary>
	/// Backing field for battlePlayerData. It is written only through SetBattlePlayerData, so the
	/// change hooks always run.
	/// </summary>
	private BattlePlayerData    __battlePlayerData;

	protected  GameObject       objFace;
	/// <summary>
	/// Job ID and red state as they were last drawn. UpdateIcon rebuilds the job sprite only when
	/// one of them differs, and the -1 start value forces the first build.
	/// </summary>
	protected int               nJobID      = -1;
	protected bool              isJobRed    = false;
	protected int               nWeaponIconID = -1;

	protected GameObject        objDummy;
	protected GameObject        objJobIconBase;
	protected GameObject        objJobIcon;
	protected GameObject        objBarHP;
	protected GameObject        objCost;
	protected GameObject        objUp00;
	protected GameObject        objUp01;
	protected GameObject        objUp02;
	protected GameObject        objWeapon;
	protected GameObject        objWeaponNum;

	protected FaceIcon          faceScript;
	protected SpriteRenderer    rendererJobIcon;
	protected SpriteRenderer    rendererWeapon;
	protected GameObject        objRoute;

	/// <summary>
	/// Stays false until OnStart runs. UpdateChildActive does nothing before then, so any call made
	/// earlier has no effect until OnStart repeats it.
	/// </summary>
	protected bool              isStart;

	//=========================================================================
	//  プロパティ

	// データ 
	public BattlePlayerData battlePlayerData
	{
		get { return __battlePlayerData; }
		set {
			SetBattlePlayerData(value);
		}
	}

	private PlayerPosID __posID;
	// 中心からの位置 
	public PlayerPosID posID
	{
		get { return __posID; }

		set {
			__posID = value;
			// The value is stored before the hook runs, so overrides of OnPlayerPosIDChange
			// already read the new posID.
			OnPlayerPosIDChange();
		}
	}

	public PlayerSetBase parentScript { get;set; }

	//=========================================================================
	//  初期化命令 

	protected override void OnAwake()
	{
		base.OnAwake();
		// Only direct children named "Frame" and "Dummy" are used. Parts are matched by exact name
		// one level inside Frame, except JobIcon, which may also sit under JobIconBase; if both
		// exist, the one visited last is kept.
		foreach(Transform oChild in transform)
		{
			GameObject oChildObj = oChild.gameObject;

			if( oChildObj.name == "Frame" )
			{
				objFrame = oChildObj;

				// 内部オブジェクト名で接続 
				foreach(Transform oCild in oChildObj.transform)
				{
					GameObject oCildObj = oCild.gameObject;

					if(oCildObj.name == "Face")
					{
						objFace = oCildObj;
					}
					else if(oCildObj.name == "JobIcon")
					{
						objJobIcon = oCildObj;
					}
					else if(oCildObj.name == "JobIconBase")
					{
						objJobIconBase = oCildObj;

						foreach(Transform oCCild in oCildObj.transform)
						{
							GameObject oCCildObj = oCCild.gameObject;
							if(oCCildObj.name == "JobIcon")
							{
								objJobIcon = oCCildObj;
							}
						}
					}
					else if(oCildObj.name == "HPBar")
					{
						objBarHP = oCildObj;
					}
					else if(oCildObj.name == "Cost")
					{
						objCost = oCildObj;
					}
					else if(oCildObj.name == "up_00")
					{
						objUp00 = oCildObj;
					}
					else if(oCildObj.name == "up_01")
					{
						objUp01 = oCildObj;
					}
					else if(oCildObj.name == "up_02")
					{
						objUp02 = oCildObj;
					}
					else if(oCildObj.name == "Weapon")
					{
						objWeapon = oCildObj;
					}
					else if(oCildObj.name == "WeaponNum")
					{
						objWeaponNum = oCildObj;
					}
					else if(oCildObj.name == "Route")
					{
						objRoute = oCildObj;
					}
					else
					{
						// Children of Frame with any other name go to the InitChildObject hook.
						InitChildObject(oCildObj);
					}
				}
			}
			else if( oChildObj.name == "Dummy" )
			{
				objDummy = oChildObj;
			}
		}
		
		// 職業アイコンベースは指定なければ自身 
		if(objJobIconBase == null) {
			// With no JobIconBase, the icon itself is what UpdateChildActive shows and hides.
			objJobIconBase = objJobIcon;
		}

		//----------------------------------------
		// スクリプト取得 

		faceScript      =       objFace.GetComponent<FaceIcon>();
		rendererJobIcon = objJobIcon.GetComponent<Renderer>() as SpriteRenderer;
		rendererWeapon  = objWeapon != null ? objWeapon.GetComponent<Renderer>() as SpriteRenderer : null;
	}

	/// <summary>
	/// Hook for subclasses to claim extra Frame children by name; the base ignores them.
	/// </summary>
	protected virtual void InitChildObject(GameObject obj)
	{
	}

	//=========================================================================
	//  開始命令 

	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();

		// Must be set before UpdateChildActive, or that call returns without changing anything.
		isStart = true;

		UpdateIcon();

		// 有効でないなら見えなくする 
		UpdateChildActive();
	}
	
	//=========================================================================
	//  更新命令 

	// Update is called once per frame
	protected override void OnUpdate()
	{
		base.OnUpdate();
		// UpdateIcon runs every frame, so HP, markers and weapon state follow the data without
		// explicit refresh calls.
		UpdateIcon();
	}

	//=========================================================================
	//  設定命令 

	// データ 
	public void SetBattlePlayerData(BattlePlayerData data)
	{
		__battlePlayerData = data;
		ChangeBattlePlayerData();
	}

	// データ 
	public void ChangeBattlePlayerData()
	{
		// Texts are refreshed first, then visibility, then the dummy is renamed. The rename needs
		// the Dummy child found in OnAwake.
		OnBattlePlayerDataChange();

		// 有効でないなら見えなくする 
		UpdateChildActive();

		if(__battlePlayerData == null)
		{
			objDummy.name = "Dummy";
		}
		else
		{
			// The dummy's name carries the player id: id 42 gives "Dummy42". Clearing the data
			// returns it to plain "Dummy".
			objDummy.name = "Dummy" + __battlePlayerData.playerData.id.ToString();
		}
	}

	// データ変更時 
	protected virtual void OnBattlePlayerDataChange()
	{
		// テキスト更新 
		if(objCost != null)
		{			
			if(battlePlayerData == null)
			{
				objCost.ChangeText(string.Empty);
			}
			else
			{
				// The cost number is appended to the localized label, so a cost of 3 reads as the
				// label followed by 3 on a new line.
				objCost.ChangeText("Cost\n".Localize() + battlePlayerData.playerData.nCost);
			}
		}
		if ( objRoute != null )
		{
			// 状態に応じて、状態表示を出す
			string text = string.Empty;
			// The expedition label wins over the force-event labels, and it applies only outside
			// expedition formation. Any other force-event state, and a slot with no data, leaves
			// the text empty, which clears the label.
			if ( battlePlayerData != null )
			{
				// 通常 > 強制イベント　だが編成状態により異なる
				if ( GameWorkData.Instance.expedition != null &&
				     GameWorkData.Instance.expedition.onExpedition() &&
				     ! GameWorkData.Instance.isExpeditionFormation &&
				     GameWorkData.Instance.expedition.isExpeditionPlayer( battlePlayerData.playerData )
				)
				{
					text = "遠征中".Localize();
				}
				else if ( GameWorkData.Instance.isForceEventFormation &&
				          GameData.Instance.forceEventData != null &&
				          GameData.Instance.forceEventData.selectedDungeon != null
				)
				{
					switch (battlePlayerData.playerData.GetForceEventDungeonState(GameData.Instance.forceEventData.selectedDungeon))
					{
					case PlayerData.ForceDungeonEntry.Ahead:
						text = "先行中".Localize();
						break;
					case PlayerData.ForceDungeonEntry.OtherRoute:
						text = "別ルート".Localize();
						break;
					default:
						// 何もしない
						break;
					}
				}
			}
			objRoute.ChangeText( text );
		}
	}
	
	protected virtual void OnPlayerPosIDChange()
	{
	}

	// 子オブジェクトの有効無効更新 
	public void UpdateChildActive()
	{
		if(isStart)
		{
			bool isActive = true;
			// Parts are hidden when the slot is empty, and the face ID is reset to 0 at the same
			// time. They are also hidden when the player is dead. Each optional part is toggled
			// only if OnAwake found it.
			if(battlePlayerData == null)
			{
				faceScript.faceID = 0;
				isActive = false;
			}
			else if(battlePlayerData.isDead)
			{
				isActive = false;
			}
			
			objFace.SetActive(isActive);
			objFace.EnableRendererChildAll(isActive);
			
			objJobIconBase.SetActive(isActive);
			objJobIconBase.EnableRendererChildAll(isActive);
			
			if(objBarHP != null)
			{
				objBarHP.SetActive(isActive);
				objBarHP.EnableRendererChildAll(isActive);
			}
			if(objCost != null)
			{
				objCost.SetActive(isActive);
				objCost.EnableRendererChildAll(isActive);
			}
			if(objUp00 != null)
			{
				objUp00.SetActive(isActive);                                  // これ自体はTextureを設定するだけのダミー
				objUp00.EnableRendererChildAll    (isActive);
			}
			if(objUp01 != null)
			{
				objUp01.SetActive(isActive);                                  // これ自体はTextureを設定するだけのダミー
				objUp01.EnableRendererChildAll    (isActive);
			}
			if(objUp02 != null)
			{
				objUp02.SetActive(isActive);                                  // これ自体はTextureを設定するだけのダミー
				objUp02.EnableRendererChildAll    (isActive);
			}
			if(objWeapon != null)                                             // 味方のみ 
			{
				objWeapon.SetActive(isActive);                                // 武器が見えなくなるため 
				objWeapon.EnableRendererChildAll    (isActive);
			}
			if(objWeaponNum != null)
			{
				objWeaponNum.SetActive(isActive);                             // これ自体はTextureを設定するだけのダミー
				objWeaponNum.EnableRendererChildAll    (isActive);
			}
			if(objRoute != null)
			{
				objRoute.SetActive(isActive);
				objRoute.EnableRendererChildAll    (isActive);
			}
		}
	}
		
	// 武器が装備されているか判定 
	protected bool isWeaponEquip()
	{
		// A weapon counts as equipped only if its ID is non-zero, its table entry is non-null and
		// the player is living. A dead player therefore reads as unequipped.
		if(battlePlayerData != null && battlePlayerData.nWeaponID != 0)
		{
			ConstWeaponData weaponData = ConstData.Instance.weaponData[battlePlayerData.nWeaponID];
			if(weaponData != null && battlePlayerData.isLiving)
			{
				return true;
			}
		}
		return false;
	}

	// 表示する武器アイコン取得 
	protected virtual Sprite GetWeaponIcon()
	{
		bool isEquip = false;
		
		// 描画してなくても見る 
		if(rendererWeapon != null)
		{
			// Pieces without a weapon renderer always ask for the unequipped icon.
			isEquip = isWeaponEquip();
		}
		return SpriteCorrecter.GetBattleWeaponIcon(isEquip);
	}


	// 赤表示する際の条件
	protected bool isRedDisp()
	{
		// Requires non-null data. With a max HP of 100, an HP of 50 or less is red.
		return battlePlayerData.nHP <= battlePlayerData.GetMaxHP() / 2;
	}

	// アイコン更新 
	public virtual void UpdateIcon()
	{
		if(battlePlayerData != null)
		{
			faceScript.faceID                = battlePlayerData.playerData.nFaceID;       // 顔の更新処理 
			faceScript.UpdateImmediate();

			// The job sprite is rebuilt only when the job or the red state changes. Icon IDs of 0
			// or less clear the sprite.
			if(nJobID != battlePlayerData.playerData.nJob || isJobRed != isRedDisp())
			{
				int nIcon = ConstData.Instance.jobData[battlePlayerData.playerData.nJob].nIconID;   // 職業切り替え処理 
				if(nIcon > 0)
				{
					rendererJobIcon.sprite = SpriteCorrecter.GetJobIcon(nIcon, isRedDisp());
				}
				else
				{
					rendererJobIcon.sprite = null;
				}
				
				
				nJobID  = battlePlayerData.playerData.nJob;
				isJobRed = isRedDisp();
			}
            if (rendererWeapon != null)                                     // 味方のみ武器がある 
            {
				// The weapon object is shown while the player is living and hidden while dead,
				// whatever the equip state.
				if(battlePlayerData.isLiving)
				{
					rendererWeapon.sprite = GetWeaponIcon();
					rendererWeapon.gameObject.SetActive(true);             // これが見えれば装備中 
					rendererWeapon.enabled = true;                         // これが見えれば装備中 
				}
				else                                                            // 死亡中 
				{
					rendererWeapon.enabled       = false;                      // これが見えなければ装備していない 
					rendererWeapon.gameObject.SetActive(false);
				}
				// データ出力用 
				if(isWeaponEquip())
				{
					// The "EWeapon" name is not reverted while data remains set; only the
					// empty-slot branch below resets it to "Weapon".
					rendererWeapon.gameObject.name = "EWeapon" + battlePlayerData.playerData.id;
				}
            }
			if(objBarHP != null)
			{
				// Fill rate is HP over max HP: 30 of 120 gives 0.25.
				objBarHP.GetComponent<KTUIBar>().rate = (float)battlePlayerData.nHP / (float)battlePlayerData.GetMaxHP();
				
				// 赤になる 
				if(isRedDisp())
				{
					// Red is checked first, so a bar at half HP or less is orange-red even though
					// the other colours also test HP. Full HP is green, and anything between is
					// light green.
					objBarHP.GetComponent<KTUISpriteBar>().color = new Color(1f, 0.455f, 0.102f, 1f);
				}
				// 体力が満タンなら緑 
				else if(battlePlayerData.nHP >= battlePlayerData.GetMaxHP())  // 満タンなら緑（ちょっとしか回復してないと疲労でない） 
				{
					objBarHP.GetComponent<KTUISpriteBar>().color = new Color(0f, 1f, 0f, 1f);
				}
				// それ以外は薄緑 
				else
				{
					objBarHP.GetComponent<KTUISpriteBar>().color = new Color(0.541f, 1f, 0.494f, 1f);
				}
			}

			if(objUp00 != null)
			{
				// Each marker needs a living player: up_00 shows for charge, up_01 for attack or
				// defence support, and up_02 for cover.
				if(battlePlayerData.isLiving && battlePlayerData.GetCharge() > 0)
				{
					objUp00.GetComponent<Renderer>().enabled = true;
				}
				else
				{
					objUp00.GetComponent<Renderer>().enabled = false;
				}
			}
			//------------------------------------------------
			if(objUp01 != null)
			{
				// 攻撃力補正
				if(battlePlayerData.isLiving && battlePlayerData.GetAttackSupport() > 0)
				{
					objUp01.GetComponent<Renderer>().enabled = true;
				}
				// 防御力補正
				else  if(battlePlayerData.isLiving && battlePlayerData.GetDeffenceSupport() > 0)
				{
					objUp01.GetComponent<Renderer>().enabled = true;
				}
				else
				{
					objUp01.GetComponent<Renderer>().enabled = false;
				}
			}
			//------------------------------------------------
			if(objUp02 != null)
			{
				if(battlePlayerData.isLiving && battlePlayerData.GetCover() > 0)
				{
					objUp02.GetComponent<Renderer>().enabled = true;
				}
				else
				{
					objUp02.GetComponent<Renderer>().enabled = false;
				}
			}
			
		}
		else if (rendererWeapon != null)                                     // 味方のみ武器がある 
		{
			// An empty slot with a weapon renderer hides the weapon and restores the default name.
			nWeaponIconID = -1;
			rendererWeapon.GetComponent<Renderer>().enabled    = false;
			rendererWeapon.gameObject.name = "Weapon";
			rendererWeapon.gameObject.SetActive(false);
		}
	}
	
	public Vector2 GetSize()
	{
		// Size is the Frame sprite's rect times the frame's world scale, times 0.01. A 200-wide
		// sprite at scale 1 gives 2. Without a SpriteRenderer it returns zero.
		SpriteRenderer script = objFrame.GetComponent<Renderer>() as SpriteRenderer;
		if(script != null)
		{
			Rect rect = script.sprite.rect;

			return new Vector2(
				rect.width  * objFrame.transform.lossyScale.x * 0.01f,
				script.sprite.rect.height * objFrame.transform.lossyScale.y * 0.01f
				);
		}
		
		return Vector2.zero;
	}

}
