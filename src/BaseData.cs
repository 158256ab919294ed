/*
 * Four Unity UI components fill on-screen widgets from player and skill data. PlayerAvatar and
 * PlayerFrameN_FrameParts read a PlayerData and push its face, job icon, name or computed stats
 * into child objects. When no player is set they fall back to blank or default content.
 * KTUISpriteBar stretches a bar sprite horizontally by a rate each frame and shifts its children
 * by a pivot offset. SkillDetail is a window that writes the skill's reading, name and explanation
 * into named child objects and then opens its window parent.
 */
using UnityEngine;

public class PlayerAvatar : KTUIButton
{
	/// <summary>
	/// Refreshes once at start so that a player assigned before start, such as one set in the
	/// inspector, is shown without a SetPlayer call.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		this.Refresh();
	}
	public void SetPlayer(PlayerData playerData)
	{
		this.playerData = playerData;
		this.Refresh();
	}
	/// <summary>
	/// With a player, it copies the face id and looks up the job's icon id in ConstData.jobData by
	/// nJob. An icon id of zero or below leaves the icon object active but with no sprite. Without
	/// a player, the face id becomes 0 and the icon object is hidden.
	/// </summary>
	public void Refresh()
	{
		if (this.playerData != null)
		{
			this.scriptFace.faceID = this.playerData.nFaceID;
			this.objJobIcon.SetActive(true);
			int nIconID = ConstData.Instance.jobData[this.playerData.nJob].nIconID;
			SpriteRenderer spriteJobIcon = this.objJobIcon.GetComponent<SpriteRenderer>();
			if (nIconID > 0)
			{
				spriteJobIcon.sprite = SpriteCorrecter.GetJobIcon(nIconID, false);
			}
			else
			{
				spriteJobIcon.sprite = null;
			}
		}
		else
		{
			this.scriptFace.faceID = 0;
			this.objJobIcon.SetActive(false);
		}
	}
	public FaceIcon scriptFace;
	public GameObject objJobIcon;
	public PlayerData playerData;
}
public class PlayerFrameN_FrameParts : MonoBehaviour
{
	/// <summary>
	/// Clears playerData on wake, so any inspector value is discarded and UpdateDisplay shows
	/// strName until code assigns a player.
	/// </summary>
	private void Awake()
	{
		this.playerData = null;
	}
	private void Start()
	{
	}
	private void Update()
	{
	}
	/// <summary>
	/// Stats come from a throwaway BattlePlayerData built on the current player. HP and attack add
	/// their bonus after the lookup, while the speed bonus is passed into GetBattleSpeed. Results
	/// at or below zero are replaced: HP and attack by 10, speed by 1. For example, max HP 5 with a
	/// bonus of -8 gives -3, which displays as 10.
	/// </summary>
	public void UpdateDisplay()
	{
		if (this.playerData != null)
		{
			this.objName.ChangeText(this.playerData.name);
			BattlePlayerData battlePlayerData = new BattlePlayerData(this.playerData, default(PlayerPosID), false, false, BattleActorData.ActorType.Normal);
			int nHP = battlePlayerData.GetMaxHP() + this.nHPAddParam;
			int nAttack = battlePlayerData.GetAttack(false) + this.nAttackAddParam;
			int nSpeed = battlePlayerData.GetBattleSpeed(this.nSpeedAddParam);
			nHP = ((nHP <= 0) ? 10 : nHP);
			nAttack = ((nAttack <= 0) ? 10 : nAttack);
			nSpeed = ((nSpeed <= 0) ? 1 : nSpeed);
			this.objHP.ChangeText(nHP.ToString());
			this.objAttack.ChangeText(nAttack.ToString());
			this.objSpeed.ChangeText(nSpeed.ToString());
		}
		else
		{
			this.objName.ChangeText(this.strName);
			this.objHP.ChangeText(string.Empty);
			this.objAttack.ChangeText(string.Empty);
			this.objSpeed.ChangeText(string.Empty);
		}
	}
	public void ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM param, Color color)
	{
		switch (param)
		{
		case PlayerFrameN.E_CHANGE_COLOR_PARAM.eHP:
			this.objHP.SetObjectColor(color);
			break;
		case PlayerFrameN.E_CHANGE_COLOR_PARAM.eAttack:
			this.objAttack.SetObjectColor(color);
			break;
		case PlayerFrameN.E_CHANGE_COLOR_PARAM.eSpeed:
			this.objSpeed.SetObjectColor(color);
			break;
		}
	}
	/// <summary>
	/// Only stores the bonuses; they appear on the next UpdateDisplay call.
	/// </summary>
	public void ChangeAddParam(int nAddHp, int nAddAttack, int nAddSpeed)
	{
		this.nHPAddParam = nAddHp;
		this.nAttackAddParam = nAddAttack;
		this.nSpeedAddParam = nAddSpeed;
	}
	public string strName = string.Empty;
	public PlayerData playerData;
	public GameObject objName;
	public GameObject objHP;
	public GameObject objAttack;
	public GameObject objSpeed;
	private int nHPAddParam;
	private int nAttackAddParam;
	private int nSpeedAddParam;
}

public class KTUISpriteBar : KTUIBar
{
	public float fPivotX
	{
		get;
		set;
	}

	public KTUISpriteBar()
		: base()
	{
		this.fPivotX = 0.0f;
	}

	/// <summary>
	/// Copies the bar sprite's rectangle once. If bar has no SpriteRenderer, rectSpriteBar keeps
	/// its serialized value and Update never recolors the bar.
	/// </summary>
	private void Awake()
	{
		if (this.bar != null)
		{
			this.barRenderer = this.bar.GetComponent<Renderer>() as SpriteRenderer;

			if (this.barRenderer != null)
			{
				this.rectSpriteBar = new Rect(
					this.barRenderer.sprite.rect.xMin,
				    this.barRenderer.sprite.rect.yMin,
				    this.barRenderer.sprite.rect.width,
				    this.barRenderer.sprite.rect.height);
			}
		}
	}

	/// <summary>
	/// Each frame this applies color and scales the bar's x by rate. It then moves every direct
	/// child to x = -width * 0.01 * fPivotX, keeping its z. For example, a sprite 200 pixels wide
	/// with fPivotX 0.5 places the children at x = -1.
	/// </summary>
	private void Update()
	{
		if (this.barRenderer != null)
		{
			this.barRenderer.color = this.color;
		}

		this.bar.transform.localScale = new Vector3(
			this.rate,
		    1.0f,
		    1.0f);

		foreach (Transform tr in this.transform)
		{
			tr.localPosition = new Vector3(
				-this.rectSpriteBar.width * 0.01f * this.fPivotX,
			    0.0f,
			    tr.localPosition.z);
		}
	}

	/// <summary>
	/// Only stored; the scale changes on the next Update.
	/// </summary>
	public void SetRate(float fRate)
	{
		this.rate = fRate;
	}

	protected override void OnChangeVisible()
	{
		//アクティブが切り替わった際に、自身の持つオブジェクトのレンダラーも切り替えするように変更
		gameObject.EnableRendererChildAll(isVisible);
	}

	public GameObject bar;

	private SpriteRenderer barRenderer;

	public Color color = Color.white;

	public Rect rectSpriteBar;
}
public class SkillDetail : KTUIWindowBase
{
	public BattlePlayerData playerData { get; set; }

	/// <summary>
	/// playerData must be set before start, because the skill text is read here. Non-basic skills
	/// have their reading and name drawn in GameColor.PlusValue. The window parent is looked up and
	/// opened only after all the text is filled.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		this.SetParam("Param_SkillRubi", this.playerData.playerData.skill.rubi, ref this.objParamSkillRubi);
		this.SetParam("Param_Skill", this.playerData.playerData.skill.name, ref this.objParamSkill);
		if (!this.playerData.playerData.isBasicSkill)
		{
			GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Param_SkillRubi", ref this.objParamSkillRubi, 2147483647), GameColor.PlusValue);
			GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Param_Skill", ref this.objParamSkill, 2147483647), GameColor.PlusValue);
		}
		this.SetParam("Param_SkillExplain", this.playerData.playerData.skill.explain, ref this.objParamSkillExplain);
		GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "WindowParent", ref this.objWindowParent, 2147483647);
		this.objWindowParent.Open(SE_ID.Default);
	}

	public void OnPushButton(string name)
	{
		if (name == "Back")
		{
			this.Exit();
		}
	}

	private void SetParam(string name, int nValue, ref GameObject cache)
	{
		GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, name, ref cache, 2147483647), nValue.ToString());
	}

	private void SetParam(string name, string value, ref GameObject cache)
	{
		GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, name, ref cache, 2147483647), value);
	}

	/// <summary>
	/// Resolves the window parent through the same cached lookup before closing it along with this
	/// object.
	/// </summary>
	protected override void OnExit()
	{
		GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "WindowParent", ref this.objWindowParent, 2147483647);
		GameObjectExtension.CloseDirect(base.gameObject, this.objWindowParent);
	}

	public GameObject messageReciever;

	public GameObject objParamSkillRubi;

	public GameObject objParamSkill;

	public GameObject objParamSkillExplain;

	public GameObject objWindowParent;
}
