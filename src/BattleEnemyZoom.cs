/*
 * Each frame, combines the camera zoom, shake and move data carried by registered SpriteStudio
 * effects into the inherited position and scale fields. Effects enter and leave the list through
 * Regist and Unregist. OnUpdate starts from a neutral offset and, for each visible effect,
 * multiplies in its scaling key for the current frame, shifts position so the effect's own point
 * stays fixed, starts a shake, and applies the move part's local transform. A single static
 * instance is set on awake and cleared on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Library_SpriteStudio.KeyFrame;

/// <summary>
/// バトル中の敵ＩＮｓ拡大.
/// </summary>
public class BattleEnemyZoom : AnimationCombineChild
{
	private static BattleEnemyZoom __Instance;
	public static BattleEnemyZoom Instance
	{
		get { return BattleEnemyZoom.__Instance; }
	}

	public CameraBase cameraBase;										///< カメラベース.

	private AnimationShake shakeAnime;
	private ScriptExistList<EffectSpriteStudio> zoomEffectList = new ScriptExistList<EffectSpriteStudio>();	///< ズームエフェクトリスト.

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		// A second instance logs an error but still replaces the static reference.
		if (BattleEnemyZoom.__Instance != null) Debug.LogError("BattleEnemyZoom is Already Exitst!!");
		BattleEnemyZoom.__Instance = this;
	}

	protected override void OnStart()
	{
		base.OnStart();
		// Reuses or adds an AnimationShake so OnUpdate can call Shake without a null check.
		this.shakeAnime = this.gameObject.GetComponent<AnimationShake>();
		if(this.shakeAnime == null)
		{
			this.shakeAnime = this.gameObject.AddComponent<AnimationShake>();
		}
		// Replaces any value assigned in the inspector.
		this.cameraBase = this.gameObject.GetCameraBase();
	}

	protected override void OnDestroyCalled()
	{
		BattleEnemyZoom.__Instance = null;
		base.OnDestroyCalled();
	}

	/// <summary>
	/// 動作.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		int zoomEffectCount_ = this.zoomEffectList.Length;
		// Reset each frame so offsets do not pile up across frames; several effects then combine,
		// multiplying scale and adding position.
		this.position = Vector3.zero;
		this.scale = Vector3.one;

		if ( zoomEffectCount_ > 0 )
		{
			for ( int i = 0; i < zoomEffectCount_; ++i )
			{
				EffectSpriteStudio zoomEffect_ = this.zoomEffectList[i];
				if ( zoomEffect_ != null &&
					 zoomEffect_.scriptRoot != null &&
					 zoomEffect_.isEnableRenderer == true )
				{
					//ズーム拡大率取得.
					Library_SpriteStudio.PartsBase cameraScaleParts = zoomEffect_.cameraScaleParts;
					if ( cameraScaleParts != null )
					{
						Library_SpriteStudio.AnimationData cameraScaleAnimationData_ = EffectSpriteStudio.GetAnimationData( cameraScaleParts );
						if ( cameraScaleAnimationData_ != null )
						{
							// サイズ情報 取得
							Vector2[] cameraScaleAnimationScale_ = cameraScaleAnimationData_.AnimationDataScaling;

							// カメラスケール取得
							int frameNow = zoomEffect_.scriptRoot.FrameNoNow;
							// A frame past the end of the scaling keys leaves scale and position
							// untouched for this effect.
							if ( cameraScaleAnimationScale_ != null &&
								 frameNow < cameraScaleAnimationScale_.Length )
							{
								float posRateX = cameraScaleAnimationScale_[frameNow].x;
								float posRateY = cameraScaleAnimationScale_[frameNow].y;
								this.scale = new Vector3(this.scale.x * posRateX, this.scale.y * posRateY, this.scale.z);

								//ズーム位置合わせ.
								Vector3 position_ = zoomEffect_.posOrg;

								//エフェクトのカメラベースを取得
								CameraBase cameraBase_ = zoomEffect_.gameObject.GetCameraBase();

								//エフェクトのカメラベースと違う場合は座標系を合わせる
								if ( cameraBase_ != null &&
									 this.cameraBase != null )
								{
									if (cameraBase_ != this.cameraBase)
									{
										//カメラベース座標変換
										position_ = this.cameraBase.ConvPos(cameraBase_, position_);
									}
									// Keeps the effect's point in place under the new scale. For
									// example, x = 2 and rate 1.5 adds -1, and 2 * 1.5 - 1 = 2.
									// This offset is only added when both camera bases are found.
									this.position += new Vector3(position_.x * (1 - posRateX), position_.y * (1 - posRateY), 0);
								}
							}

						}
					}

					//カメラ振動.
					Library_SpriteStudio.PartsBase cameraShakeParts = zoomEffect_.cameraShakeParts;
					if ( cameraShakeParts != null )
					{
						Library_SpriteStudio.AnimationData cameraShakeAnimationData_ = EffectSpriteStudio.GetAnimationData( cameraShakeParts );
						if ( cameraShakeAnimationData_ != null )
						{
							// サイズ情報 取得
							Vector2[] cameraShakeAnimationScale_ = cameraShakeAnimationData_.AnimationDataScaling;

							// 振動強度取得.
							int frameNow = zoomEffect_.scriptRoot.FrameNoNow;
							if ( cameraShakeAnimationScale_ != null && frameNow < cameraShakeAnimationScale_.Length )
							{
								// Only the x component of the scaling key is read as shake
								// strength.
								float shakePower = cameraShakeAnimationScale_[frameNow].x;

								//振動させる.
								if ( shakePower > 0.001f )
								{
									// Values at or below 0.001 start no shake; a strength of 1
									// passes 0.3.
									this.shakeAnime.Shake(shakePower*30* 0.01f, 0.001f);
								}
							}
						}
					}

					//カメラ移動.
					Library_SpriteStudio.PartsBase cameraMoveParts = zoomEffect_.cameraMoveParts;
					if ( cameraMoveParts != null )
					{

						Vector3 moveVec = cameraMoveParts.transform.localPosition;
						Vector3 moveScale = cameraMoveParts.transform.localScale;

						// The move part's local offset is scaled by 0.01 and subtracted, so a
						// localPosition x of 50 gives -0.5.
						this.position = new Vector3(this.position.x - moveVec.x  * 0.01f,
														this.position.y - moveVec.y * 0.01f,
														this.position.z);

						this.scale = new Vector3(this.scale.x * moveScale.x, this.scale.y * moveScale.y, this.scale.z);
					}




				}
			}
		}	//ズームエフェクトあり.
	}

	/// <summary>
	/// 登録.
	/// </summary>
	/// <param name="parts">Parts.</param>
	public void Regist( EffectSpriteStudio parts )
	{
		// Registered effects stay in the list until Unregist is called; OnUpdate skips null or
		// hidden entries.
		zoomEffectList.Add( parts );
	}

	/// <summary>
	/// 登録解除.
	/// </summary>
	/// <param name="parts">Parts.</param>
	public void Unregist( EffectSpriteStudio parts )
	{
		zoomEffectList.Remove( parts );
	}
}
