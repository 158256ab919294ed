/*
 * Plays a defeat effect for the object it is attached to. OnStart spawns an effect under the
 * battle effect manager, except when resurrecting. OnUpdate maps elapsed time over half a second
 * to a scale curve applied through the shared combine data. At the end it shows or hides every
 * child renderer and removes itself. Reverse and Resurrect flip the direction mid-run, so they
 * must be called while the component is still alive.
 */
using UnityEngine;

//仕様書 20120518 p36
public class AnimationDead : AnimationBase
{
	const float fEffectTime = 0.5f;

	bool isResurrect = false;

	public float fScale{get;set;}
	public GameObject deadEffect{get;set;}
	public CameraBase cameraBase{get;set;}
	public GameObject effectParent{get;set;}

	/// <summary>
	/// Scale written here is combined with the other animation children attached to the same
	/// object; Init in OnAwake must run before OnUpdate writes to it.
	/// </summary>
	AnimationCombineChild.AnimationCombineData animationData = new AnimationCombineChild.AnimationCombineData();

	public AnimationDead()
	{
		fScale = 1f;
		cameraBase = null;
		effectParent = null;
	}
	
	protected override void OnAwake()
	{
		base.OnAwake();
		
		animationData.Init(gameObject);
		
		if(isResurrect){
		}
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		// A resurrect run plays the curve backwards and must not spawn a second defeat effect.
		if(isResurrect == false
			&& BattleMain.Instance != null
			&& BattleMain.Instance.effectDead != null){
			GameObject pDestroyEffect = (GameObject)GameObject.Instantiate(BattleMain.Instance.effectDead);
			pDestroyEffect.ToChildObject(BattleMain.Instance.effectManager.gameObject);
			pDestroyEffect.AddComponent<EffectShuriken>();
			
			Vector3 vPos = transform.position;
			if(cameraBase != null)
			{
				// The world position is mapped through the camera only when a camera was assigned;
				// otherwise the raw transform position is used.
				vPos = BattleMain.Instance.effectManager.ConvPos( cameraBase, vPos );
			}
			pDestroyEffect.transform.position = vPos;
			pDestroyEffect.transform.localScale = new Vector3( fScale, fScale, 1f );
		}
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		float dt = UpdateBase();
		
		// サイクロイドを描く１
		float theta2_max = Mathf.Acos( 2f/3f );
		float theta_max = Mathf.PI + theta2_max;

		// Worked values: at v=0, x≈1.167 and y=0.93; at v=1, x=0 and y=1.73. The object narrows to
		// nothing while it stretches upwards, and isResurrect runs the same path from the
		// collapsed end back to full size.
		var v = Mathf.Clamp01( dt / fEffectTime );
		if( isResurrect )
		{
			v = 1-v;
		}
		
		float x = ( Mathf.Cos( theta_max * v - theta2_max ) + 1f )/2f * 1.4f;
		float y = v - 0.3f;
		
		y = y * y * 2f + 0.75f;

		animationData.scale = new Vector3( x, y, 1f );

		if( dt >= fEffectTime )
		{
			// Dying ends with renderers hidden; resurrecting ends with them shown.
			this.gameObject.EnableRendererChildAll(isResurrect);
			animationData.Destroy();
			
			DestroyThisScript();
			return;
		}
	}
	
	public void ForceFinish()
	{
		this.gameObject.EnableRendererChildAll(isResurrect);
		animationData.Destroy();

		DestroyThisScript();
	}
	public void Reverse()
	{
		isResurrect = isResurrect ? false : true;
		
		// Mirroring the time keeps the visible shape continuous. At t=0.2, v=0.4 with the new time
		// at 0.3, and the inverted v is again 1-0.3/0.5=0.4.
		animationTime.fTime = AnimationDead.fEffectTime - animationTime.fTime;
	}
	
	public void Resurrect()
	{
		isResurrect = true;
		
		this.gameObject.EnableRendererChildAll(true);
	}
}
