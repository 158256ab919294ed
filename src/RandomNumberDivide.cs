/*
 * Splits an integer total into randomized shares. After Reset(nTotal), each Get(fRate) returns
 * about fRate of the total with some jitter, and it tracks both the requested rate and the
 * fraction actually given out so later shares make up the difference. GetRemain collects whatever
 * is left.
 */
using UnityEngine;

/*
 * 数値割り振り
 */
public struct RandomNumberDivide {
	
	// 変数
	private	int		m_nTotal;
	private	int		m_nRemain;
	private	float	m_fRateRemain;
	private	float	m_fRateRemainRand;


	// メソッド

	// リセット
	public	void	Reset() {
		m_nTotal				= 0;
		m_nRemain				= 0;
		m_fRateRemain			= 0.0f;
		m_fRateRemainRand		= 0.0f;
	}

	// リセット
	public	void	Reset( int nTotal ) {
		m_nTotal				= nTotal;
		m_nRemain				= nTotal;
		m_fRateRemain			= 1.0f;
		m_fRateRemainRand		= 1.0f;
	}

	// 初期されていない場合のみリセット
	public	void	ResetIfNotInit( int nTotal ) {
		
		if( m_nTotal == 0 ) {
			Reset( nTotal );
		}
	}

	// 余りを取得（取得後は初期化されます）
	public	int		GetRemain() {
		
		int		nRemain					= m_nRemain;
		m_nRemain						= 0;
		m_fRateRemain					= 0.0f;
		m_fRateRemainRand				= 0.0f;
		
		return	nRemain;
	}

	// 分け前を取得
	public	int		Get( float fRate ) {

		int		nValue					= 0;
		
		if( fRate > 0.0f && m_fRateRemainRand > 0.0f ) {

			// もし、残りレートが0より大きいなら
			if( m_fRateRemain > 0.0f ) {
				// Jitter band is the smaller of 20% of the share still unrequested and 15% of
				// fRate. With 1.0 remaining and fRate 0.5, that gives min(0.1, 0.075) = 0.075.
				float	fBand				= Mathf.Min( (m_fRateRemain - fRate) / m_fRateRemain * 0.2f, fRate * 0.15f );
				if( fBand < 0.0f ) {
					fBand					= 0.0f;
				}
				float	fRateRand			= m_fRateRemainRand / m_fRateRemain * fRate + (GameMath.randF() * fBand * 2.0f - fBand);
				nValue						= (int)(m_nTotal * fRateRand + 0.5f);
				
				if( nValue > m_nRemain ) {
					nValue					= m_nRemain;
				}
				
			// もし、残りレートが0以下なら、残りの値全部
			} else {
				nValue					= m_nRemain;
			}
		} else {
			// もし、レートが0以下なら、0
			nValue					= 0;
		}
					
		// 最後に残りを更新
		m_fRateRemain				-= fRate;
		m_fRateRemainRand			-= (float)nValue / (float)m_nTotal;
		m_nRemain					-= nValue;

		return	nValue;
	}

	// 全部取れたか
	public bool		isAllGet() {
		return m_nRemain <= 0;
	}
}
