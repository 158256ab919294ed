/*
 * Renders a character's profile card into a 640×400 texture off-screen. OnAwake builds an
 * orthographic camera, limited to one layer, that draws into a RenderTexture. It also records how
 * the name and attention decorations sit relative to their text and allocates an RGB24 Texture2D.
 * UpdateSprite fills the card from ConstData for id, moves the decorations to fit the new text
 * widths, and starts a coroutine chain that waits for playerFace before copying the RenderTexture
 * into the Texture2D. The busy flags and createSerial coordinate overlapping requests, and
 * GetTexture and SaveTexture refuse while either flag is set.
 */
using UnityEngine;
using System.IO;
using System.Collections;

// 武将）『能力』アイコンを作るクラス
public class GeneralStillCreater : ExMonoBehaviour
{
	public LayerID		layerID=LayerID.User01;

	public Color		colorBack=new Color(1.00f/255,108.0f/255,137.0f/255,1.0f);

	[HideInInspector]
	public int			id;

	[HideInInspector]
	public int			levelOverride=0;

	[HideInInspector]
	public int			passiveIndex=0;

	public PlayerFace	playerFace;

	public GameObject 	objName;

	public GameObject 	objNameShadow;

	public GameObject	objNameEffectL;

	public GameObject	objNameEffectR;

	/// <summary>
	/// The left effect's x relative to the name's x at awake, plus half the name's world width,
	/// which is its offset from the name's left edge.
	/// </summary>
	private float		fNameEffectLX;

	private float		fNameEffectRX;

	public GameObject	objFamily;

	public GameObject	objParamLv;

	public GameObject	objParamCost;

	public GameObject	objParamHP;

	public GameObject	objParamAttack;

	public GameObject	objParamSpeed;

	public GameObject	objParamJob;

	public SpriteRenderer spriteJob;

	public GameObject	objParamSkillName;

	public GameObject	objParamSkillExplain;

	public GameObject	objParamPassiveName;

	public GameObject	objParamPassiveExplain;

	public GameObject	objAttentionParent;

	public GameObject	objAttention;

	public GameObject	objAttentionEffect;

	/// <summary>
	/// The attention effect's local x minus half the last line's world width, so UpdateSprite can
	/// add back half the new width.
	/// </summary>
	private float		fAttentionEffectX;

	[HideInInspector]
	public string		attention = string.Empty;

	[HideInInspector]
	public string		skillOverride = string.Empty;

	[HideInInspector]
	public string		passiveOverride = string.Empty;

	[HideInInspector]
	public volatile bool isCreating = false;

	private volatile bool isCreatingInside = false;

	private volatile bool isBreakCreate = false;

	/// <summary>
	/// Numbers each request so that only the newest one clears isCreating.
	/// </summary>
	private int			createSerial = 0;

	private RenderTexture		renderTexture;

	private Texture2D			texture;

	// Awake
	protected override void OnAwake()
	{
		base.OnAwake();

		GameObjectExtension.SetLayerChildAll( gameObject,gameObject,0 );

		renderTexture	=new RenderTexture(640,400,32);
		renderTexture.Create();

		GameObject	obj=new GameObject("TexCreater");
		obj.layer	=(int)layerID;
		obj.transform.localPosition=Vector3.zero;
		Camera	cam	=obj.AddComponent<Camera>();
		cam.orthographic=true;
		cam.aspect=(float)renderTexture.width/renderTexture.height;
		// Half the height at 100 texels per world unit: a height of 400 gives 2, so the view is 4
		// units tall.
		cam.orthographicSize	=renderTexture.height*0.5f*0.01f;
		cam.nearClipPlane	=0.3f;
		cam.farClipPlane	=1000;
		cam.clearFlags		=CameraClearFlags.SolidColor;
		cam.backgroundColor	=colorBack;
		cam.depth			=50;
		cam.cullingMask		=1 << (int)layerID;
		cam.targetTexture	=renderTexture;

		texture		=new Texture2D( 640, 400, TextureFormat.RGB24 , false );
		texture.anisoLevel	=9;
		texture.wrapMode	=TextureWrapMode.Clamp;
		texture.filterMode	=FilterMode.Bilinear;

		//// 名前のエフェクト類は個数が違うために多少いじる
		KTUIDrawFont	drawFont	=objName.GetComponent<KTUIDrawFont>();
		// The font's string width times the world x scale gives the name's width in world units.
		float	nameWidth	=drawFont.m_fStringWidth * objName.transform.lossyScale.x;
		fNameEffectLX	=objNameEffectL.transform.position.x - objName.transform.position.x + nameWidth * 0.5f;
		fNameEffectRX	=objNameEffectR.transform.position.x - objName.transform.position.x - nameWidth * 0.5f;

		//// 注釈のエフェクト類は位置が違うために多少いじる
		KTUIDrawFont	drawFont2	=objAttention.GetComponent<KTUIDrawFont>();
		float[]	width		=drawFont2.GetLineWidth();
		if( width != null )
		{
			fAttentionEffectX	=objAttentionEffect.transform.localPosition.x - width[width.Length - 1] * 0.5f * objAttention.transform.lossyScale.x;
		}
		else
		{
			fAttentionEffectX	=0;
		}
	}

	// 取得
	public Texture2D GetTexture()
	{
		if( !isCreating && !isCreatingInside )
		{
			return texture;
		}

		return null;
	}

	// 生成したテクスチャを保存する
	public bool SaveTexture( string path )
	{
		if( !isCreating && !isCreatingInside )
		{
			byte[] pngData	=texture.EncodeToPNG();
			// これはpngにデータを変換
			if (pngData != null)
			{
				FileStream fs = System.IO.File.Create(path);
				fs.Write(pngData, 0, pngData.Length);
				fs.Close();
			}
			// The result only reports that no creation was in progress: when EncodeToPNG yields
			// null, nothing is written and true is still returned.
			return true;
		}
		return false;
	}

	// スプライトを更新する
	public void UpdateSprite()
	{
		isCreating	=true;

		// Id 0 and ids past the end of playerData skip the whole update.
		if( id > 0 && id < ConstData.Instance.playerData.Length )
		{
			ConstPlayerData	data=ConstData.Instance.playerData[id];
			if( data != null )
			{
				PlayerData	playerData=new PlayerData();
				playerData.playerData		=data;
				// レベル指定がなければ最大レベルにする
				if( levelOverride <= 0 )
				{
					playerData.nLevel		=playerData.nMaxLevel;
				}
				else
				{
					playerData.nLevel		=levelOverride;
				}

				playerFace.playerData		=playerData;

				// 名前
				GameObjectExtension.ChangeText( objName,playerData.name );
				GameObjectExtension.ChangeText( objNameShadow,playerData.name );

				// 名前のエフェクト類を移動させる
				KTUIDrawFont	drawFont	=objName.GetComponent<KTUIDrawFont>();
				// The mesh is rebuilt first, so the width read below is taken after the text
				// change.
				drawFont.UpdateMesh();
				float	nameWidth	=drawFont.m_fStringWidth * objName.transform.lossyScale.x;
				// Keeps each effect's gap to its edge of the name. With the name at x 0, an awake
				// width of 2 and the left effect at -1.5, fNameEffectLX is -0.5; a new width of 3
				// puts the effect at -2.0, still 0.5 left of the name.
				objNameEffectL.transform.position	=new Vector3(fNameEffectLX-nameWidth*0.5f,objNameEffectL.transform.position.y,objNameEffectL.transform.position.z);
				objNameEffectR.transform.position	=new Vector3(fNameEffectRX+nameWidth*0.5f,objNameEffectR.transform.position.y,objNameEffectR.transform.position.z);

				// 出身（三国志など）
				GameObjectExtension.ChangeText( objFamily,playerData.szPower );
				
				// パラメータ
				GameObjectExtension.ChangeText( objParamLv,playerData.nLevel.ToString() );
				GameObjectExtension.ChangeText( objParamCost,playerData.nCostBase.ToString() );
				GameObjectExtension.ChangeText( objParamHP,playerData.nMaxHP.ToString() );
				GameObjectExtension.ChangeText( objParamAttack,playerData.nAttack.ToString() );
				GameObjectExtension.ChangeText( objParamSpeed,playerData.nSpeed.ToString() );
				GameObjectExtension.ChangeText( objParamJob,playerData.job.name );
				spriteJob.sprite=SpriteCorrecter.GetJobIcon( playerData.job.nIconID,false );

				// スキル
				if( playerData.skill != null )
				{
					GameObjectExtension.ChangeText( objParamSkillName,playerData.skill.name );
					// Texture参照用ではオーバーライドを許可する
					if( skillOverride != null && skillOverride != string.Empty )
					{
						GameObjectExtension.ChangeText( objParamSkillExplain,skillOverride );
					}
					else
					{
						GameObjectExtension.ChangeText( objParamSkillExplain,playerData.skill.explain );
					}
				}
				else
				{
					GameObjectExtension.ChangeText( objParamSkillName,string.Empty );
					GameObjectExtension.ChangeText( objParamSkillExplain,string.Empty );
				}

				// パッシブ
				int	passiveIndex0	=1;
				if( passiveIndex > 0 && playerData.passive != null && passiveIndex <= playerData.passive.Length )
				{
					passiveIndex0	=passiveIndex-1;
				}
				// Requiring more than one passive keeps the default index 1 in range; with a
				// single passive the text is cleared whatever passiveIndex says.
				if( playerData.passive != null && playerData.passive.Length > 1 && playerData.passive[passiveIndex0] != null )
				{
					GameObjectExtension.ChangeText( objParamPassiveName,playerData.passive[passiveIndex0].name );
					// Texture参照用ではオーバーライドを許可する
					if( passiveOverride != null && passiveOverride != string.Empty )
					{
						GameObjectExtension.ChangeText( objParamPassiveExplain,passiveOverride );
					}
					else
					{
						GameObjectExtension.ChangeText( objParamPassiveExplain,playerData.passive[passiveIndex0].explain );
					}
				}
				else
				{
					GameObjectExtension.ChangeText( objParamPassiveName,string.Empty );
					GameObjectExtension.ChangeText( objParamPassiveExplain,string.Empty );
				}

				// 注釈
				if( attention != null && attention != string.Empty )
				{
					GameObjectExtension.ChangeText( objAttention,attention );
					// 注釈のエフェクトを移動させる
					KTUIDrawFont	drawFont2	=objAttention.GetComponent<KTUIDrawFont>();
					float[]	width		=drawFont2.GetLineWidth();
					if( width != null )
					{
						// Shifts the effect by half the last line's new world width, matching the
						// offset stored in OnAwake.
						objAttentionEffect.transform.localPosition	=new Vector3(fAttentionEffectX+width[width.Length - 1] * 0.5f * objAttention.transform.lossyScale.x,objAttentionEffect.transform.localPosition.y,objAttentionEffect.transform.localPosition.z);
					}
					objAttentionParent.SetActive( true );
				}
				else
				{
					GameObjectExtension.ChangeText( objAttention,string.Empty );
					// Null or empty attention hides the whole attention group.
					objAttentionParent.SetActive( false );
				}

				StartCoroutine( UpdateSpriteInside() );
			}
		}
	}

	// スプライトを更新する
	private IEnumerator UpdateSpriteInside()
	{
		int serial	=++createSerial;
		// ここで入ってフレーム待ちしている間に別のところから入ってくると
		// 2回目がおかしな結果になる可能性があるので中断する
		if( isCreatingInside )
		{
			Debug.Log( "Break Create " + id );
			isBreakCreate	=true;
			while( isBreakCreate )
			{
				yield return null;
			}
		}

		isCreatingInside	=true;
		yield return StartCoroutine( RenderTexture2Texture2D() );

		if( serial == createSerial )
		{
			isCreating			=false;
		}
	}

	// レンダーテクスチャをテクスチャ2Dに転写する
	private IEnumerator RenderTexture2Texture2D()
	{
		// スプライト輝度調整が終わってから描く
		yield return new WaitForEndOfFrame();

		yield return null;
		yield return null;

		// Waits until playerFace reports it is finished, or leaves early if a newer request asked
		// to abort.
		while( !playerFace.isFinish() && !isBreakCreate )
		{
			yield return null;
		}

		if( isBreakCreate )
		{
			isBreakCreate			=false;
			isCreatingInside		=false;
			yield break;
		}

		yield return new WaitForEndOfFrame();

		yield return null;
		yield return null;

		if( isBreakCreate )
		{
			isBreakCreate			=false;
			isCreatingInside		=false;
			yield break;
		}
	
		// ReadPixels reads from the active render target, so the camera's texture is bound first
		// and unbound afterward.
		RenderTexture.active	=renderTexture;

		texture.ReadPixels(new Rect(0,0,640,400),0,0);
		texture.Apply();

		RenderTexture.active	=null;

		isBreakCreate			=false;
		isCreatingInside		=false;
	}
}
