/*
 * Shows a signed running number, or a single sprite in its place, as a row of child sprite
 * objects, and animates it. Set accumulates the value and calls UpdateValue, which splits it into
 * digits, creates or reuses one child per digit and lays them out centered. UpdateAnime then
 * rebuilds the pose each frame from the stored origin, scale and anime time. Finish arms a
 * countdown, after which Update destroys the object or, when m_isAutoDestroy is off, clears it for
 * reuse.
 */
using UnityEngine;

public class BattleNumberDisp : MonoBehaviour {
	public enum AnimeType{
		None,
		Bound,
		Hop,
	};

	/// <summary>
	/// Serves as both the digit base and the child capacity, so at most ten digits are shown.
	/// </summary>
	private const int MAX_SEPARATE_VALUE = 10;

	private int m_nValue = 0;
	private GameObject[] m_cNumbers;
	private float[] m_fXList;
	private int m_nNumbers = 0;
	private AnimeType m_eAnimeTime;
	private float m_fAnimeTime;
	private bool m_isValid;
	private float m_fFinishTime;
	private bool m_isLastHeal;
	private Vector3 m_cVelocity;
	/// <summary>
	/// Origin pose that UpdateAnime resets to each frame. Move the display through SetLocalPos and
	/// SetLocalScale, not the transform directly.
	/// </summary>
	public Vector3 m_cPosOrg;
	public Vector3 m_cScaleOrg;

	public BattleNumberDisp m_subNumberDisp = null;

	public int m_nID = 0;
	public bool m_isAutoDestroy = true;
	public Color m_cColor = Color.white;
	public EffectManager.Number_ColorID m_colorID = EffectManager.Number_ColorID.DamageNormal;


	void Awake()
	{
		m_cNumbers = new GameObject[MAX_SEPARATE_VALUE];
		m_fXList = new float[MAX_SEPARATE_VALUE];
	}

	// Use this for initialization
	void Start () {
		m_cPosOrg = this.transform.localPosition;
		m_cScaleOrg = this.transform.localScale;
	}

	public void SetLocalPos(Vector3 pos){
		m_cPosOrg = pos;
		this.transform.localPosition = pos;
	}

	public void SetLocalScale(Vector3 scale){
		m_cScaleOrg = scale;
		this.transform.localScale = scale;
	}

	void Update () {
		m_fAnimeTime += GameMath.DeltaTime();
		if(m_fFinishTime > 0.0f){
			m_fFinishTime -= GameMath.DeltaTime();
			if(m_fFinishTime <= 0.0f){
				// A pooled display is emptied instead of destroyed, so its owner can reuse it.
				if(m_isAutoDestroy){
					Destroy(this.gameObject);
					return;
				}else{
					Reset();
				}
			}
		}

		// An auto-destroy display that never received a value or sprite removes itself on its
		// first frame.
		if(m_isValid == false && m_isAutoDestroy){
			//not finish...
			Destroy(this.gameObject);
			return;
		}
	
		UpdateAnime();
	}

	public void Reset()
	{
		for(int i=0; i<m_nNumbers; i++){
			if(m_cNumbers[i] != null){
				Destroy(m_cNumbers[i]);
				m_cNumbers[i] = null;
			}
		}
		m_nNumbers = 0;
		m_nValue = 0;
		m_isValid = false;
	}
	
	public void Set(int nValue, bool isDamage, bool isLast, EffectManager.Number_ColorID color){
		// Damage adds and heal subtracts, so isDamage and isHeal read the sign. A zero value
		// leaves the total unchanged but still resets the scale: full for a last hit, 0.75
		// otherwise.
		if(nValue != 0){
			if(isDamage){
				m_nValue += nValue;
			}else{
				m_nValue -= nValue;
			}
			m_colorID = color;
			m_isLastHeal = (isDamage) ? false : true;
			m_isValid = true;
			UpdateValue();
		}
		if(isLast){
			m_cScaleOrg = new Vector3(1.0f, 1.0f, 1.0f);
		}else{
			m_cScaleOrg = new Vector3(0.75f, 0.75f, 1.0f);
		}
		this.transform.localScale = m_cScaleOrg;

	}

	//display only 1 ( != value )
	public void SetSprite(Sprite sprite){
		// Reuses digit slot 0 for the sprite, centered, and drops the other digits. m_nValue is
		// kept, so the sign checks still work.
		m_isValid = true;
		SpriteRenderer numberScript;
		if(m_cNumbers[0] == null){
			m_cNumbers[0] = new GameObject();
			m_cNumbers[0].transform.parent = this.transform;
			numberScript = m_cNumbers[0].AddSpriteRenderer();
			m_cNumbers[0].SetLayerChildAll(this.gameObject, 0);
			m_cNumbers[0].GetComponent<Renderer>().enabled = false;
		}else{
			numberScript = m_cNumbers[0].GetComponent<Renderer>() as SpriteRenderer;
		}
		m_cNumbers[0].name = "Critical";
		numberScript.sprite = sprite;
		m_fXList[0] = 0.0f;
		
		for(int i = 1; i < m_nNumbers; i++){
			if(m_cNumbers[i] != null){
				Destroy(m_cNumbers[i]);
				m_cNumbers[i] = null;
			}
		}
		m_nNumbers = 1;
		UpdateAnime();
	}

	private int GetNumber(){
		return Mathf.Abs(m_nValue);
	}

	public bool isDamage(){
		if(m_nValue > 0){
			return true;
		}else if(m_nValue == 0){
			return (m_isLastHeal) ? false : true;
		}
		return false;
	}
	public bool isHeal(){
		if(m_nValue < 0){
			return true;
		}else if(m_nValue == 0){
			return (m_isLastHeal);
		}
		return false;
	}


	public void SetAnime(AnimeType type){
		m_eAnimeTime = type;
		m_fAnimeTime = 0.0f;
		switch(type){
		// Hop shows every child at once and sets the upward travel. Bound instead reveals the
		// children one by one in UpdateAnime.
		case AnimeType.Hop:
			for(int i=0; i<m_nNumbers; i++){
				m_cNumbers[i].GetComponent<Renderer>().enabled = true;
			}
			m_cVelocity = new Vector3(0, 1.25f, 0);
			break;
		}

	}


	private Sprite[] GetNumberSpriteArray(EffectManager.Number_ColorID color){
		if(BattleMain.Instance != null &&
		   BattleMain.Instance.effectManager != null){
			return BattleMain.Instance.effectManager.spriteNumbers[(int)color].numbers;
		}
		return null;
	}

	private int GetLength(){
		int nLength = 0;
		// Counts decimal digits: 1234 gives 4 and 0 gives 0, clamped to ten.
		for(int nNum = GetNumber(); nNum > 0; nNum /= MAX_SEPARATE_VALUE, nLength++){
		}
		return GameMath.MinMax(nLength, 0, MAX_SEPARATE_VALUE);
	}

	private int[] GetSeparateValue(){
		int nLength = GetLength();
		int nNumber = GetNumber();
		int[] nNumbers = new int[nLength];
		if(nLength > 0){
			nNumbers[nLength-1] = 0;
		}
		// Fills the array from the last slot backwards, so 1234 becomes {1,2,3,4}.
		for(int i = nLength; i-- > 0; nNumber /= MAX_SEPARATE_VALUE){
			nNumbers[i] = nNumber% MAX_SEPARATE_VALUE;
		}
		return nNumbers;
	}
	public void Finish(float fFinishTime = 2){
                if(!m_isValid) { return; }
                // A timer can only be shortened: an armed 10 s timer is replaced by 2 s, but a 2 s
                // timer ignores a later 10 s. Displays with no value or sprite ignore Finish.
                if(m_fFinishTime <= 0 || m_fFinishTime > fFinishTime){
			m_fFinishTime = fFinishTime;
		}
	}

	private void UpdateValue(){
                if(!m_isValid) { return; }
                Sprite[] numberSprite = GetNumberSpriteArray(m_colorID);
                if(numberSprite == null) { return; }
		int[] nNumbers = GetSeparateValue();

		float fNumbersWidth = 0.0f;
		for(int i = 0; i < nNumbers.Length; i++){
			// Each digit indexes its color's sprite array directly, so each color set needs
			// sprites for 0 through 9.
			fNumbersWidth += numberSprite[nNumbers[i]].rect.width*0.01f;
		}
		
		// Starts at minus half the total width so the row is centered, and each x is the center of
		// its own digit. For example, widths 0.3 and 0.5 give x values of -0.25 and 0.15.
		float fNumberX = -fNumbersWidth* 0.5f;
		
		for(int i = 0; i < nNumbers.Length; i++){
			SpriteRenderer numberScript;
			if(m_cNumbers[i] == null){
				m_cNumbers[i] = new GameObject();
				m_cNumbers[i].transform.parent = this.transform;
				numberScript = m_cNumbers[i].AddSpriteRenderer();
	m_cNumbers[i].SetLayerChildAll(this.gameObject, 0);
				// New children start hidden until SetAnime or the Bound reveal turns them on.
				m_cNumbers[i].GetComponent<Renderer>().enabled = false;
			}else{
				numberScript = m_cNumbers[i].GetComponent<Renderer>() as SpriteRenderer;
			}
			m_cNumbers[i].name = "Num" + nNumbers[i];
			numberScript.sprite = numberSprite[nNumbers[i]];
			m_fXList[i] = fNumberX + numberSprite[nNumbers[i]].rect.width * 0.01f * 0.5f;
			fNumberX += numberSprite[nNumbers[i]].rect.width * 0.01f;
		}
		// Removes children left over from a longer previous value.
		for(int i = nNumbers.Length; i < m_nNumbers; i++){
			if(m_cNumbers[i] != null){
				Destroy(m_cNumbers[i]);
				m_cNumbers[i] = null;
			}
		}
		m_nNumbers = nNumbers.Length;
                UpdateAnime();

	}

	private void UpdateAnime(){
                if(!m_isValid) { return; }
                // Rebuilding from the origin each frame keeps the offsets below from accumulating.
                transform.localPosition = m_cPosOrg;
                this.transform.localScale = m_cScaleOrg;

		for(int i = 0; i < m_nNumbers; i++){
			m_cNumbers[i].transform.localPosition = new Vector3(m_fXList[i], 0.0f, 0.0f);
			m_cNumbers[i].transform.localScale = Vector3.one;
                        (m_cNumbers[i].GetComponent<Renderer>() as SpriteRenderer).color = m_cColor;
		}
		
		if(m_eAnimeTime == AnimeType.Bound){
			float fTimeDelay = 0.05f;

			float fTimeDispOne = 0.5f;
			float fTimeTotal = 1.0f;
			// Each digit starts 0.05 s after the one to its right, so the rightmost moves first.
			// If the stagger would exceed the 1 s total, the delay shrinks to 0.5 s divided by the
			// digit count.
			if(fTimeTotal- fTimeDispOne- fTimeDelay* m_nNumbers < 0){
				fTimeDelay= (fTimeTotal- fTimeDispOne)/ m_nNumbers;
			}
			for(int i = 0; i < m_nNumbers; i++){
				float fTime = m_fAnimeTime - fTimeDelay* (m_nNumbers - i - 1);
				if(fTime >= 0 && fTime < fTimeDispOne){
				m_cNumbers[i].GetComponent<Renderer>().enabled = true;
					float fTimeRate;
					float fRateRate;
					// Each digit bounces one sprite height over the first 0.375 s, then a third of
					// a height over the last 0.125 s. The expression 1-(2r-1)^2 maps 0..1 to an
					// arc that rises from 0 to a peak and falls back to 0.
					if(fTime < fTimeDispOne* 0.75f){
						fTimeRate = fTime / (fTimeDispOne* 0.75f);
						 	fRateRate = 1.0f;
					}else{
						fTimeRate = (fTime - fTimeDispOne* 0.75f) / (fTimeDispOne* 0.25f);
						fRateRate = 1.0f / 3.0f;
					}
					fTimeRate= (fTimeRate- 0.5f)* 2.0f;
					fTimeRate= 1- fTimeRate* fTimeRate;
					m_cNumbers[i].transform.localPosition += new Vector3(0.0f, fTimeRate* fRateRate* (m_cNumbers[i].GetComponent<Renderer>() as SpriteRenderer).sprite.rect.height*0.01f, 0.0f);
				}else if(fTime >= fTimeDispOne){
					m_cNumbers[i].GetComponent<Renderer>().enabled = true;
				}
			}
		}
		else if(m_eAnimeTime == AnimeType.Hop){
				// Rises along a sine, peaking 1.25 units up at 0.75 s. The scale pops in over the
				// first 0.225 s.
				float fTimeRate = m_fAnimeTime / 0.75f;
				float fTimeRate2 = Mathf.Sin(fTimeRate * Mathf.PI * 0.5f);
				transform.localPosition += new Vector3(m_cVelocity.x * fTimeRate2, m_cVelocity.y * fTimeRate2, 0.0f);
				if(fTimeRate < 0.3f){
					float fTimeRate3 = Mathf.Sin(fTimeRate / 0.3f * Mathf.PI * 0.5f);
					transform.localScale = new Vector3(transform.localScale.x * fTimeRate3, transform.localScale.y * fTimeRate3, this.transform.localScale.z);
				}
		}
		// In the last half second, alpha is scaled by the remaining fraction, so it reaches zero
		// as the timer ends.
		if(m_fFinishTime > 0.0f && m_fFinishTime < 0.5f){
			//alpha
			for(int i = 0; i < m_nNumbers; i++){
				Color cNowColor = (m_cNumbers[i].GetComponent<Renderer>() as SpriteRenderer).color;
                                    (m_cNumbers[i].GetComponent<Renderer>() as SpriteRenderer).color = new Color(cNowColor.r, cNowColor.g, cNowColor.b, cNowColor.a * m_fFinishTime / 0.5f);
			}

		}

	}

}
