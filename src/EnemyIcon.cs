/*
 * Draws an enemy picture on an EnemySpriteRenderer, using the mesh and texture that EnemyReader
 * holds for the image ID and color ID and choosing the mesh by type. Update calls UpdateImmediate
 * every frame. That method compares a key built from the three IDs with the key of what is drawn
 * now and does work only when they differ. While the resource is not ready, it clears the renderer
 * and sets the drawn key to 0, so the next frame tries again. On success it rescales and shifts
 * the object starting from the scale and position saved in Start. With isDisableIfInvisible set,
 * updating stops while the object is off screen and resumes when it becomes visible.
 */
using UnityEngine;

/// <summary>
/// 被ダメージ用敵表示ウィンドウ
/// </summary>
public class EnemyIcon : MonoBehaviour
{
	/** 画面から出ていたら、Updateを呼ばなくするかどうか */
	public bool isDisableIfInvisible;

	/** 敵画像ID */
	public int nImageID;
	/** 色ID */
	public int nColorID;
	/** TypeID */
	public EnemyImageType nTypeID = EnemyImageType.Normal;
	/** ベーススケール */
	public float fBaseScale = 1.0f;
	// Use this for initialization
	void Start()
	{
		enemyRenderer = GetComponent<EnemySpriteRenderer>();
		if(enemyRenderer != null)
		{
			enemyRenderer.enemyMesh = null;
			enemyRenderer.enemyTexture = null;
		}

		nowResourceID = 0;

		if(isDisableIfInvisible && !GetComponent<Renderer>().isVisible)
		{
			enabled = false;
		}
		// The resize always starts from these saved values, so repeated loads do not compound the
		// scale.
		scaleOrg = transform.localScale;
		posOrg = transform.localPosition;
	}

	// Update is called once per frame
	void Update()
	{
		UpdateImmediate();
	}
	/**
	 * リソースのリソースID
	 */
	private int resourceID { get { return nImageID * 1000 + nColorID * 10 + (int)nTypeID; } }
	/**
	 * 完了しているかどうか
	 */
	public bool isFinish { get { return resourceID == nowResourceID; } }

	/**
	 * 敵描画を即時更新
	 */
	public void UpdateImmediate()
	{
		//画像を読み込む
		if(enemyRenderer == null) enemyRenderer = GetComponent<EnemySpriteRenderer>();
		if(enemyRenderer != null)
		{
			//ここから変えたなら描画更新
			if(resourceID != nowResourceID)
			{
				// The key is nImageID*1000 + nColorID*10 + type; for example, image 5, color 2,
				// type 1 gives 5021. A key of 0 or less clears the drawing.
				if(resourceID > 0)
				{
					var temp = EnemyReader.Instance.Get(nImageID, nColorID);
					if(temp != null && temp.isFinish && temp.resource != null)
					{
						// Falls back to mesh slot 0 when the slot for this type is empty.
						enemyRenderer.enemyMesh = temp.resource.mesh[(int)nTypeID];
						if(enemyRenderer.enemyMesh == null)
						{
							enemyRenderer.enemyMesh = temp.resource.mesh[0];
						}
						enemyRenderer.enemyTexture = temp.resource.texture;
						if(enemyRenderer.enemyMesh != null)
						{
							Bounds temp2 = enemyRenderer.enemyMesh.bounds;
							Vector3 temp3 = temp2.size;
							// Flat meshes are skipped. Otherwise size = top y + HP bar offset/100
							// and scale = fBaseScale*2.4/size; a top of 1.2 with offset 0 and base
							// 1 gives scale 2, and the object moves down by 1.2*2*scaleOrg.y*0.5.
							if(temp3.y > 0.001f)
							{
								float size = enemyRenderer.enemyMesh.bounds.max.y + ConstData.Instance.enemyStill[nImageID].nHPBarOffset * 0.01f;
								{
									float fScale = fBaseScale * 2.4f / size ;
									transform.localScale = new Vector3(scaleOrg.x * fScale, scaleOrg.y * fScale, scaleOrg.z);
									transform.localPosition = posOrg + new Vector3(0, -size * fScale * scaleOrg.y * 0.5f, 0);
								}
							}
						}
						// The key is marked as drawn even if no mesh was found, so the load is not
						// repeated.
						nowResourceID = resourceID;
					}
					// Reached only when the resource was not ready; clearing and resetting to 0
					// makes the next call retry.
					if(nowResourceID != resourceID)
					{
						enemyRenderer.enemyMesh = null;
						enemyRenderer.enemyTexture = null;
						nowResourceID = 0;
					}
				}else
				{
					enemyRenderer.enemyMesh = null;
					enemyRenderer.enemyTexture = null;
					nowResourceID = 0;
				}
			}
		}
	}
	/** 画面に移った時の動作 */
	void OnBecameVisible()
	{
		if(isDisableIfInvisible)
		{
			enabled = true;
		}
	}
	/** 画面にうつらなくなた時の動作 */
	void OnBecameInvisible()
	{
		if(isDisableIfInvisible)
		{
			enabled = false;
		}
	}

	/** 現在描画中のリソース */
	private int nowResourceID;
	/**
	 * 敵描画部分
	 */
	private EnemySpriteRenderer enemyRenderer;
	private Vector3 scaleOrg;
	private Vector3 posOrg;
}
