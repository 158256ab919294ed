/*
 * Controls every ParticleSystem under this object. Awake records each system's default size,
 * speed, emission rate and rotation, then applies the transform's x scale and z rotation to them.
 * Each frame sets the playback speed and treats the effect as playing while any system plays; with
 * isVisibleCheck, that system must also be visible or have no renderer. A life set by SetLife
 * shrinks the particles as it runs out; without one, isAutoScale follows the world scale. When
 * nothing plays, isAutoDelete destroys the object; while playing, an optional damped velocity
 * moves it.
 */
using UnityEngine;

/// <summary>
/// パーティクルエフェクト用クラス
/// </summary>
public class EffectShuriken : AnimationBase
{
	public bool  isVisibleCheck;    // 可視チェック用の変数
	public bool  isLoop;            // パーティクルをループしたいか?
	public bool  isDestroyImmediate;// 即削除か?
	public bool isAutoDelete = true;//自動開放
	public bool  isAutoScale = true;//自動スケール
	public bool  isAutoSpeed = true;//自動スピード
    public bool isPlaying = true;
	public float playSpeed =1.0f;//再生スピード
	private bool  isStop;

	private ParticleSystem[]            m_cParticles;           // パーティクルオブジェクト
	private Vector3                     m_cVelocity = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// A per-second multiplier on each velocity axis: with 0.0001, the velocity falls to one
	/// ten-thousandth of its value after one second.
	/// </summary>
	private Vector2                     m_cDumper = new Vector2(0.0001f, 0.0001f);

	public struct ParticleDefaultSetting{
		public float startSize;
		public float startSpeed;
		public float emissionRate;
		public float startRotation;
	}
	ParticleDefaultSetting[]     m_sParticleDefaultSetting;
	private float m_fStartLife;
	private float m_fLife;

	/// <summary>
	/// 初期化をおこないます
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		m_cParticles = GetComponentsInChildren<ParticleSystem>();

		if( m_cParticles != null )
		{
			m_sParticleDefaultSetting = new ParticleDefaultSetting[m_cParticles.Length];
			for(int i =0;i< m_cParticles.Length;i++)
			{
				m_sParticleDefaultSetting[i].startSize = m_cParticles[i].startSize;
				m_sParticleDefaultSetting[i].startSpeed = m_cParticles[i].startSpeed;
				m_sParticleDefaultSetting[i].startRotation = m_cParticles[i].startRotation;
				m_sParticleDefaultSetting[i].emissionRate = m_cParticles[i].emissionRate;

				m_cParticles[i].startSize *= transform.localScale.x;
				m_cParticles[i].startSpeed *= transform.localScale.x;
				m_cParticles[i].emissionRate *= transform.localScale.x;
				// startRotation is in radians, so the z angle in degrees is converted before it is
				// added.
				m_cParticles[i].startRotation += transform.eulerAngles.z * Mathf.Deg2Rad;

				if( m_cParticles[i].gameObject != null )
				{
					Renderer renderer = m_cParticles[i].gameObject.GetComponent<Renderer>();
					if( renderer != null && renderer.materials != null )
					{
						foreach( Material mat in renderer.materials )
						{
							if( mat.shader != null )
							{
								mat.shader = Shader.Find(mat.shader.name);
							}
						}
					}
				}
			}
		}

		if (isLoop) {
			SetLoop (isLoop);
		}
	}

	/// <summary>
	/// 更新処理をおこないます
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if( m_cParticles == null )
		{
			DestroyThis(isDestroyImmediate);
			return;
		}

        isPlaying = false;
		for( int i = 0; i < m_cParticles.Length; i++)
		{
			if (isAutoSpeed) {
				m_cParticles[i].playbackSpeed = GameMath.GetGameSpeed() * playSpeed;
			}
			else
			{
				m_cParticles[i].playbackSpeed = playSpeed;
			}

			if ( m_cParticles[i].isPlaying )
			{
					if( isVisibleCheck )
					{
						if( m_cParticles[i].GetComponent<Renderer>() == null || m_cParticles[i].GetComponent<Renderer>().isVisible )
						{
							isPlaying = true;
						}
					}
					else
					{
						isPlaying = true;
					}
			}
		}

		// A positive life overrides auto scaling; for example, SetLife(2) after 1.5 seconds gives
		// a scale of 0.5/2 = 0.25. Once the life reaches zero, the effect counts as stopped.
		if( 0.0f < m_fLife )
		{
			m_fLife -= Time.deltaTime;
			if( m_fLife <= 0.0f )
			{
				isPlaying = false;
			}
			else if( 0 < m_fStartLife )
			{
				SetScale( m_fLife / m_fStartLife );
			}
		}
		else if (isAutoScale) {
			SetScale( transform.lossyScale.x);
		}

		if( isPlaying == false )
		{
			if (isAutoDelete) {
				DestroyThis (isDestroyImmediate);
			}
		}
		else
		{
			if( 0 < m_cVelocity.magnitude)
			{
				m_cVelocity = new Vector3( m_cVelocity.x * Mathf.Pow(m_cDumper.x,Time.deltaTime), m_cVelocity.y * Mathf.Pow(m_cDumper.y,Time.deltaTime), 0.0f);
				transform.position += m_cVelocity * Time.deltaTime;
			}
		}
	}

	public void SetVelocity(Vector3 velocity)
	{
		m_cVelocity = velocity;
	}

	public void SetLife( float fLife )
	{
		m_fStartLife = fLife;
		m_fLife = fLife;
	}

	public void Play()
	{
		// Play and Stop act only when isStop changes, so repeated calls do nothing.
		if( isStop )
		{
			if( m_cParticles != null )
			{
				for( int i = 0; i < m_cParticles.Length; i++)
				{
					m_cParticles[i].Play();
				}
			}
			isStop = false;
		}
	}

	public void Stop()
	{
		if( !isStop )
		{
			if( m_cParticles != null )
			{
				for( int i = 0; i < m_cParticles.Length; i++)
				{
					m_cParticles[i].Stop();
				}
			}
			isStop = true;
		}
	}

	public void SetLoop( bool _isLoop )
	{
		isLoop = _isLoop;
		if( m_cParticles != null )
		{
			for( int i = 0; i < m_cParticles.Length; i++)
			{
				m_cParticles[i].loop = isLoop;
			}
		}
	}

	/// <summary>
	/// Clamps to 0.00001 so that sizes never reach zero. The local scale is then divided by the
	/// parent's world x scale so the world scale equals fScale; for example, 0.5 under a parent
	/// scaled 2 gives 0.25.
	/// </summary>
	void SetScale( float fScale )
	{
		if( fScale < 0.00001f )
		{
			fScale = 0.00001f;
		}

		if( m_cParticles != null )
		{
			for( int i = 0; i < m_cParticles.Length; i++)
			{
				// Values are computed from the recorded defaults, so repeated calls do not
				// compound.
				m_cParticles[i].startSize = m_sParticleDefaultSetting[i].startSize * fScale;
				m_cParticles[i].startSpeed = m_sParticleDefaultSetting[i].startSpeed * fScale;
				m_cParticles[i].emissionRate = m_sParticleDefaultSetting[i].emissionRate * fScale;
			}
		}

		if( transform.parent != null )
		{
			if( transform.parent.lossyScale.x >= 0.00001f )
			{
				fScale /= transform.parent.lossyScale.x;
			}
		}
		transform.localScale = new Vector3( fScale, fScale, 1 );
	}
}
