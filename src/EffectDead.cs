/*
 * Plays a 0.5 second death effect at this object's position, then destroys its game object. Start
 * fills two particle settings once, one for light sprites and one for fragment sprites. Each
 * Update advances a total timer and two emission timers with game delta time. Every full span in
 * an emission timer sends one particle to the battle effect manager, parented to objParent.
 */
using UnityEngine;

public class EffectDead : MonoBehaviour
{
	// ライトのスプライト
	public Sprite spriteLight;

	// パーティクルのスプライト
	public Sprite spriteParticle;

	// 親設定する対象
	public GameObject objParent;

	// 時間経過。
	float fTime;
	/// <summary>
	/// fTimeLight and fTimeParticle hold time not yet spent on emissions; each loop in Update
	/// subtracts one span per particle it sends.
	/// </summary>
	float fTimeLight;
	float fTimeParticle;

	// 死亡表現は0.5秒で終了
	const float	fTimeOut = 0.5f;

	// ライトを発生させるタイミング
	const float	fTimeSpanLight = 0.25f;

	// パーティクルを発生させるタイミング
	const float	fTimeSpanParticle = 0.02f;

	// 破片の設定
	AnimationParticleInfo particleInfoLight	= new AnimationParticleInfo();
	AnimationParticleInfo particleInfoParticle	= new AnimationParticleInfo();

	void Start()
	{
		fTime				= 0.0f;
		// Starting at eight spans (2.0 s) makes the first Update emit eight light particles at
		// once. After that, only one more light particle fits in the 0.25 s span before the 0.5 s
		// timeout.
		fTimeLight			= fTimeSpanLight * 8.0f;
		fTimeParticle		= 0.0f;

		// 破片の設定
		particleInfoLight.particleNumRange1		= 1;
		particleInfoLight.particleNumRange2		= 1;
		particleInfoLight.accel					= new Vector3(0.0f, 2.0f, 0.0f);
		particleInfoLight.scaleRange1			= Vector3.one;
		particleInfoLight.scaleRange2			= Vector3.one;
		particleInfoLight.scaleStart			= 0.0f;
		particleInfoLight.scaleEnd				= 1.0f;
		particleInfoLight.alphaStart			= 0.0f;
		particleInfoLight.timeShowing			= 0.2f;
		particleInfoLight.timeErase				= 0.5f;
		// The sprites are copied into the settings here, so spriteLight and spriteParticle must be
		// assigned before Start runs.
		particleInfoLight.sprite				= spriteLight;
		particleInfoLight.angleRange1			= 0.0f;
		particleInfoLight.angleRange2			= 0.0f;
		particleInfoLight.velocityRange1		= 2.0f;
		particleInfoLight.velocityRange2		= 2.2f;
		particleInfoLight.velocityRegist		= 0.0f;
		particleInfoLight.isRotateVelocity		= false;
		particleInfoLight.rotateRange1			= 0.0f;
		particleInfoLight.rotateRange2			= 0.0f;
		particleInfoLight.rotateVelocityRange1	= 0.0f;
		particleInfoLight.rotateVelocityRange2	= 0.0f;
		particleInfoLight.rotateRegist			= 0.0f;
		particleInfoLight.lifeMin				= 0.5f;
		particleInfoLight.lifeMax				= 0.6f;
		particleInfoLight.color					= Color.white;

		particleInfoParticle.particleNumRange1	= 1;
		particleInfoParticle.particleNumRange2	= 1;
		particleInfoParticle.accel				= new Vector3(0.0f, -1.0f, 0.0f);
		particleInfoParticle.scaleRange1		= Vector3.one;
		particleInfoParticle.scaleRange2		= Vector3.one;
		particleInfoParticle.scaleStart			= 0.0f;
		particleInfoParticle.scaleEnd			= 1.0f;
		particleInfoParticle.alphaStart			= 0.0f;
		particleInfoParticle.timeShowing		= 0.2f;
		particleInfoParticle.timeErase			= 0.5f;
		particleInfoParticle.sprite				= spriteParticle;
		particleInfoParticle.angleRange1		= -90.0f;
		particleInfoParticle.angleRange2		= 90.0f;
		particleInfoParticle.velocityRange1		= 1.5f;
		particleInfoParticle.velocityRange2		= 2.0f;
		particleInfoParticle.velocityRegist		= 0.6f;
		particleInfoParticle.isRotateVelocity	= false;
		particleInfoParticle.rotateRange1		= 0.0f;
		particleInfoParticle.rotateRange2		= 360.0f;
		particleInfoParticle.rotateVelocityRange1	= 0.0f;
		particleInfoParticle.rotateVelocityRange2	= 360.0f;
		particleInfoParticle.rotateRegist		= 0.4f;
		particleInfoParticle.lifeMin			= 0.5f;
		particleInfoParticle.lifeMax			= 0.6f;
		particleInfoParticle.color				= Color.white;
	}

	void Update()
	{
		float fTimeDelta	= GameMath.DeltaTime();

		fTime				+= fTimeDelta;
		if(fTime >= fTimeOut)
		{
			// Clamps the last frame's delta to the time left before fTimeOut, so no emissions
			// count time past 0.5 s. Example: fTime was 0.49 and delta is 0.03, so fTime becomes
			// 0.52 and fTimeDelta becomes 0.5 - 0.49 = 0.01.
			fTimeDelta		= fTimeOut - (fTime - fTimeDelta);
		}
		fTimeLight			+= fTimeDelta;
		fTimeParticle		+= fTimeDelta;

		// ライト
		while(fTimeLight >= fTimeSpanLight)
		{
			Vector3 vPos	= new Vector3(transform.position.x, transform.position.y, transform.position.z);
			BattleMain.Instance.effectManager.DispParticle(vPos, particleInfoLight, null, objParent);

			fTimeLight		-= fTimeSpanLight;
		}

		// パーティクル
		while(fTimeParticle >= fTimeSpanParticle)
		{
			Vector3 vPos	= new Vector3(transform.position.x, transform.position.y, transform.position.z);
			BattleMain.Instance.effectManager.DispParticle(vPos, particleInfoParticle, null, objParent);

			fTimeParticle	-= fTimeSpanParticle;
		}

		// 到達したら自殺する
		if(fTime >= fTimeOut)
		{
			// Destruction happens after the final emissions, so the clamped last frame still emits
			// its share.
			Destroy(gameObject);
		}
	}
}
