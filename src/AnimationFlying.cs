/*
 * Flies an object along an arc from posFrom to posTo over fTotalTime, enlarging it as it rises. A
 * trail is instantiated from trailObj in OnStart. It needs a TrailRenderer, and its lifetime
 * shrinks to zero as the flight ends. The starting scale is captured once, so height-based growth
 * multiplies that value instead of compounding. The component removes itself when the time is up.
 */
using UnityEngine;

//仕様書 20120518 p36
public class AnimationFlying : AnimationBase
{
	Vector3 scaleOrg = new Vector3(1,1,1);
	GameObject objTrail;
	
	public AnimationFlying()
	{
		fFlyingHeight = 2f;
	}

	public GameObject trailObj {get;set;}
	
	public float fTotalTime{get;set;}
	public float fFlyingHeight{get;set;}
	
	public Vector3 posFrom{get;set;}
	public Vector3 posTo{get;set;}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		// Captured here rather than in the constructor, so any scale set before the first update
		// is respected.
		scaleOrg = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
		
		objTrail = (GameObject)GameObject.Instantiate(trailObj);
		objTrail.transform.parent = transform;
		objTrail.transform.localPosition = Vector3.zero;
		objTrail.layer = this.gameObject.layer;
		
		TrailRenderer renderer = objTrail.GetComponent<TrailRenderer>();
		renderer.time = 0.4f;
		renderer.startWidth = 0.1f;
		renderer.endWidth = 0.04f;
		renderer.autodestruct = false;
		renderer.receiveShadows = false;
		renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		float dt = UpdateBase();
		
		if(dt >= fTotalTime){
			
			DestroyThis(false);
			return;
		}
		
		float per = dt / fTotalTime;
		
		// 軌跡を縮める
		TrailRenderer renderer = objTrail.GetComponent<TrailRenderer>();
		renderer.time = 0.4f * (1f - per);
		
		Vector3 vPos = Vector3.Lerp( posFrom, posTo, per );
		
		// p runs from -1 to 1, so the height is a parabola peaking at fFlyingHeight halfway. At
		// per=0.25, fHeight=2·0.75=1.5, which lifts the object by 0.9 and scales it by 1.75.
		float p = ( per - 0.5f ) * 2f;
		float fHeight = fFlyingHeight * ( 1f - p * p );

		vPos += new Vector3( 0,fHeight * 0.6f,0 );
		transform.position = vPos;

		float fScale = 1 + fHeight * 0.5f;
		transform.localScale = new Vector3(scaleOrg.x*fScale, scaleOrg.y*fScale, scaleOrg.z*fScale);

	}
}
