/*
 * Sits under a SpriteStudio part. OnAwake takes the PartsBase on the direct parent and the nearest
 * ancestor PartsRoot. GetAnimationData reads the root's current frame number and picks that
 * frame's color blend, opacity rate and flag key data into a ParentAnimationData. Flags can
 * suppress the hide, color or alpha values. On the first call that finds both references,
 * HideParent writes the HIDE bit into every frame of the parent's flag data. The static overloads
 * read the same data without applying Flags or the hide marking. Missing data yields white,
 * opacity 1 and not hidden.
 */
using UnityEngine;
using Library_SpriteStudio.KeyFrame;

public class EffectSpriteStudioParts_Base : ExMonoBehaviour
{
	// 見た目をコントロールするターゲット
	private Library_SpriteStudio.PartsBase sss = null;
	// 上のルートになるやつ
	private Script_SpriteStudio_PartsRoot root = null;
	// Hideフラグを設定済みか
	private bool isInitAnime = false;


	[System.Flags]
	public enum Flags
	{
		None				= 0,
		HideParent			= 1<<0,
		DisableParam_Hide	= 1<<1,
		DisableParam_Color	= 1<<2,
		DisableParam_Alpha	= 1<<3,
		PositionTreatIgnore			= 1<<4,
		PositionYTreatEveryFrame	= 1<<5,
		RotationTreatIgnore			= 1<<6,
	}
	public Flags flags = Flags.None;

	// パラメーター
	public class ParentAnimationData
	{
		public Library_SpriteStudio.KeyFrame.ValueColor	valueColor = null;
		public float					opacityRate = 1f;
		public Library_SpriteStudio.KeyFrame.ValueBools	valueBool = null;

		public ParentAnimationData()
		{
			this.Reset();
		}

		/// <summary>
		/// 消えてるか
		/// </summary>
		public bool		isHide	{ get { return this.valueBool != null && this.valueBool.IsHide; } }
		/// <summary>
		/// 見えてるか
		/// </summary>
		public bool		isShow		{ get { return this.isHide ? false : true; } }
		/// <summary>
		/// 色情報取得
		/// </summary>
		public Color	color
		{
			get
			{
				Color c = Color.white;
				if(	this.valueColor != null &&
					this.valueColor.VertexColor != null)
				{
					// Uses the first vertex color doubled, so a stored 0.5 grey reads as 1.0. The
					// alpha is always replaced by opacityRate.
					c	= this.valueColor.VertexColor[0]*2f;
				}
				c.a		= this.opacityRate;
				return	c;
			}
		}

		/// <summary>
		/// 再初期化
		/// </summary>
		public void Reset()
		{
			this.valueColor	= null;
			this.opacityRate	= 1f;
			this.valueBool	= null;
		}
	}

	/// <summary>
	/// Awake
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		// 親から参照を探す
		if(this.transform.parent != null)
		{
			GameObject	go_parent	= this.transform.parent.gameObject;
			if(go_parent != null)
			{
				// Stays null when the parent has no PartsBase, and every read then returns the
				// defaults.
				this.sss	= go_parent.GetComponent<Library_SpriteStudio.PartsBase>();
			}
		}

		// ルートを参照する
		for(Transform t=this.transform.parent; t != null; t = t.parent)
		{
			this.root	= t.gameObject.GetComponent<Script_SpriteStudio_PartsRoot>();
			if(this.root != null)
			{
				break;
			}
		}
	}

	////////////////////////////////////////////////
	// スタティック

	/// <summary>
	/// アニメーションから情報取得
	/// </summary>
	static public ParentAnimationData GetAnimationData(EffectSpriteStudio effect, Library_SpriteStudio.PartsBase sss)
	{
		if(effect != null)
		{
			return GetAnimationData(effect.scriptRoot, sss);
		}
		return null;
	}

	/// <summary>
	/// アニメーションから情報取得
	/// </summary>
	static public ParentAnimationData GetAnimationData(Script_SpriteStudio_PartsRoot root, Library_SpriteStudio.PartsBase sss)
	{
		ParentAnimationData ret = new ParentAnimationData();

		if( root != null &&
			sss != null)
		{
			// A frame number beyond an array's length leaves that field at its default.
			int frameNow = root.FrameNoNow;
			// 色情報取得
			Library_SpriteStudio.KeyFrame.ValueColor[]	pColor		= null;
			float[]										pOpacity	= null;
			Library_SpriteStudio.KeyFrame.ValueBools[]	flags		= null;

			Library_SpriteStudio.AnimationData pCom = EffectSpriteStudio.GetAnimationData(sss);
			if(pCom != null)
			{
				pColor		= pCom.AnimationDataColorBlend;
				pOpacity	= pCom.AnimationDataOpacityRate;
				flags		= pCom.AnimationDataFlags;
			}

			//////////

			// 制御フラグ情報取得
			if(flags != null)
			{
				if(frameNow < flags.Length)
				{
					ret.valueBool = flags[frameNow];
				}
			}

			if(pColor != null)
			{
				if(frameNow < pColor.Length)
				{
					ret.valueColor = pColor[frameNow];
				}
			}
			if(pOpacity != null)
			{
				if(frameNow < pOpacity.Length)
				{
					ret.opacityRate = pOpacity[frameNow];
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// アニメーションから情報取得
	/// </summary>
	protected ParentAnimationData GetAnimationData()
	{
		ParentAnimationData ret = new ParentAnimationData();

		if( this.root != null &&
			this.sss != null)
		{
			int frameNow = this.root.FrameNoNow;
			// 色情報取得
			Library_SpriteStudio.KeyFrame.ValueColor[]	pColor		= null;
			float[]										pOpacity	= null;
			Library_SpriteStudio.KeyFrame.ValueBools[]	flags		= null;

			// Only these three part types are read. Any other type gives no arrays, so the
			// defaults are returned and no hide marking happens.
			if(this.sss is Script_SpriteStudio_Triangle2)
			{
				Script_SpriteStudio_Triangle2 pCom = this.sss as Script_SpriteStudio_Triangle2;
				pColor		= pCom.SpriteStudioData.AnimationDataColorBlend;
				pOpacity	= pCom.SpriteStudioData.AnimationDataOpacityRate;
				flags		= pCom.SpriteStudioData.AnimationDataFlags;
			}
			else if(this.sss is Script_SpriteStudio_Triangle4)
			{
				Script_SpriteStudio_Triangle4 pCom = this.sss as Script_SpriteStudio_Triangle4;
				pColor		= pCom.SpriteStudioData.AnimationDataColorBlend;
				pOpacity	= pCom.SpriteStudioData.AnimationDataOpacityRate;
				flags		= pCom.SpriteStudioData.AnimationDataFlags;
			}
			else if(this.sss is Script_SpriteStudio_PartsNULL)
			{
				Script_SpriteStudio_PartsNULL pCom = this.sss as Script_SpriteStudio_PartsNULL;
				pColor		= pCom.SpriteStudioData.AnimationDataColorBlend;
				pOpacity	= pCom.SpriteStudioData.AnimationDataOpacityRate;
				flags		= pCom.SpriteStudioData.AnimationDataFlags;
			}

			// Hideフラグを立てる
			if(this.isInitAnime == false)
			{
				// The flag is set even when HideParent is off or no flag data exists, so hide
				// marking is attempted only on this first call.
				this.isInitAnime	= true;

				if(	flags != null &&
					(this.flags & Flags.HideParent) != 0)
				{
					for(int i=0; i<flags.Length; i++)
					{
						// Writes the HIDE bit into the parent part's flag data for every frame.
						flags[i].Flag	|= ValueBools.FlagData.HIDE;
					}
				}
			}

			//////////

			// 制御フラグ情報取得
			if(	flags != null &&
				(this.flags & Flags.DisableParam_Hide) == 0)
			{
				if(frameNow < flags.Length)
				{
					ret.valueBool = flags[frameNow];
				}
			}

			if(	pColor != null &&
				(this.flags & Flags.DisableParam_Color) == 0)
			{
				if(frameNow < pColor.Length)
				{
					ret.valueColor = pColor[frameNow];
				}
			}
			if(	pOpacity != null &&
				(this.flags & Flags.DisableParam_Alpha) == 0)
			{
				if(frameNow < pOpacity.Length)
				{
					ret.opacityRate = pOpacity[frameNow];
				}
			}
		}

		return ret;
	}
}
