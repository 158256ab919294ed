/*
 * Shows an enemy's HP bar, race icon, name and special-effect display above its mesh. The bar and
 * effect stay hidden from Awake until SetMesh first places the bar over a living enemy, and
 * SetEnable before that point only records the wanted visibility. Each frame Update keeps the bar
 * at a constant world scale, fades the name out on a timer that is held while BattleEnemyStatus
 * exists, and refreshes the bar fill from the enemy's HP.
 */
using UnityEngine;


/// <summary>
/// 敵HPバー.
/// </summary>
public class EnemyHPBar : MonoBehaviour
{
	// 名前が消える時間.
	const float fNameEraseTime = 0.5f;

	//--------------------------------------------------
	// 変数.
	public KTUIBar		hpBar;				// HPバー.
	public GameObject	objHPBarParent;		// HPバー親.
	public GameObject	objSpecialEffect;	// 特殊効果.

	public SpriteRenderer	spriteRaceIcon;//種族アイコン
	public GameObject		objLevel;//レベル
	public GameObject		objName;//名前
	
	public BattleEnemyData enemyData{ get; set; }		// 敵データ.

	public BattleSpecialEffectDisp_Root specialEffectRoot;

	bool	isHPBarInit		= false;					// HPバー初期化したか.
	float	fHPBarHeight	= 0f;						// このHPバーの高さ.
	bool	m_isEnable	    = true;						// 表示するか.
	/// <summary>
	/// Seconds the name stays visible; SetNameEraseTime overrides it.
	/// </summary>
	float	m_fNameDispTime	= 8f;

    // 初期化.
    void Awake()
	{
		objHPBarParent.SetActive( false );
		objSpecialEffect.SetActive( false );
	}

    //--------------------------------------------------

    private void Start()
    {
        if (enemyData != null)
        {
            // The race icon is set only when the race id is within BattleMain's race icon array.
            if (spriteRaceIcon != null && BattleMain.Instance != null)
            {
                if (BattleMain.Instance.spriteRaceIcon.Length > enemyData.raceID)
                {
					spriteRaceIcon.sprite = SpriteCorrecter.GetEnemyRaceIcon( enemyData.raceID );
                }
            }

            if (objName != null)
            {
				 objName.ChangeText(enemyData.enemyData.name);
            }
            
            specialEffectRoot.actor = enemyData;
        }
    }

    /// <summary>
    /// Repeats the Start setup so it can be applied again after enemyData changes.
    /// </summary>
    public void UpdateInfo()
    {
        if (enemyData != null)
        {
            if (spriteRaceIcon != null && BattleMain.Instance != null)
            {
                if (BattleMain.Instance.spriteRaceIcon.Length > enemyData.raceID)
                {
					spriteRaceIcon.sprite = SpriteCorrecter.GetEnemyRaceIcon( enemyData.raceID );
                }
            }
            
            if (objName != null)
            {
                objName.ChangeText( enemyData.enemyData.name );
            }
            
            specialEffectRoot.actor = enemyData;
        }
    }

	public void SetNameEraseTime( float fTime )
	{
		m_fNameDispTime = fTime;
	}

    //--------------------------------------------------

    void Update()
	{
		// HPバーの親のスケールがずれたら調整する.

		float fScale = 1f;
		// Divides by the parent's world scale so the bar keeps a world scale of 1; a parent at 2
		// gives 0.5. Scales at 0.001 or below are skipped to avoid a huge divide.
		if( transform.parent.lossyScale.x > 0.001f && transform.parent.lossyScale.y > 0.001f )
		{
			transform.localScale = new Vector3( fScale / transform.parent.lossyScale.x , fScale / transform.parent.lossyScale.y , 1f );
		}

		// 名前のフェードアウト.
		if( objName != null )
        {
			// While the enemy status exists the timer is held at 0.6 and not counted down; that is
			// above fNameEraseTime, so the name stays fully opaque.
			if (BattleEnemyStatus.isExist)
			{
				m_fNameDispTime = 0.6f;
			}
			
			if( m_fNameDispTime > 0f )
			{
				objName.SetActive( true );
				if ( !BattleEnemyStatus.isExist )
				{
					m_fNameDispTime -= Time.deltaTime;
				}
				if( m_fNameDispTime < 0f )			{ m_fNameDispTime = 0f; }
				Color c = objName.GetObjectColor();
				// In the last 0.5 s alpha is time / 0.5, so 0.25 s left gives alpha 0.5; once the
				// timer reaches 0 the name is deactivated on the next frame.
				if( m_fNameDispTime < fNameEraseTime )
				{
					objName.SetObjectColor( new Color( c.r , c.g , c.b , m_fNameDispTime / fNameEraseTime ) );
				}
				else
				{
					objName.SetObjectColor( new Color( c.r , c.g , c.b , 1f ) );
				}
			}
			else
			{
				objName.SetActive( false );
			}
		}

        if( enemyData != null )
        {
			hpBar.rate = (float)enemyData.nHP / (float)enemyData.nMaxHP;
        }
    }
	
	//--------------------------------------------------
	public void SetMesh( Mesh mesh )
    {
        if ( enemyData != null && mesh != null )
	    {
		    // Places the bar at the mesh top plus nHPBarOffset hundredths; bounds max.y 1.2 and
		    // offset 30 give 1.5.
		    fHPBarHeight = mesh.bounds.max.y + ((float)enemyData.nHPBarOffset * 0.01f);
		    transform.localPosition = new Vector3(0f, fHPBarHeight, -1f);

		    // The first activation happens once, only for a living enemy, and uses the visibility
		    // stored by SetEnable.
		    if(!isHPBarInit && enemyData.isLiving)
		    {
			    objHPBarParent.SetActive( m_isEnable );
			    objSpecialEffect.SetActive( m_isEnable );
			    isHPBarInit = true;
		    }
	    }
    }
	
	//--------------------------------------------------
	
	public void SetEnable( bool isEnable )
	{
		if( isHPBarInit )
		{
			objHPBarParent.SetActive( isEnable );
			objSpecialEffect.SetActive( isEnable );
		}

        m_isEnable = isEnable;
    }
}
