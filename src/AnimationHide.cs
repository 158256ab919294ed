/*
 * Collapses an object's scale over fTimeLength from its captured start value. It then either
 * destroys the component or, with bDontDestroy, marks it finished so later updates do nothing.
 */
using UnityEngine;

//仕様書 20120518 p36
public class AnimationHide : AnimationBase
{
	Vector3 scaleOrg = new Vector3(1,1,1);
	
	public float fTimeLength = 0.4f;
	public bool bDontDestroy = false;
	
	public AnimationHide(){
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		scaleOrg = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if(GetStatus().isFinish){
			return;
		}
		
		float dt = UpdateBase();
		
		if( dt > fTimeLength ){
			
			if(bDontDestroy){
				Finish();
			}else{
				DestroyThis(false);
			}
		}else{
			// d falls from 1 to 0. At d=1 both factors are 1; at d=0 width ends at 0.4 and height
			// at 0, leaving a flat sliver.
			float d = 1 - (dt / fTimeLength);
			
			float x = ( 1f - Mathf.Cos( ( d*1.5f + .5f ) * Mathf.PI ) )/2f*.8f + Mathf.Sqrt( d );
			float y = 1f - ( 1f + Mathf.Cos( Mathf.Pow( d, .7f ) * Mathf.PI ) )/2f;

			transform.localScale = new Vector3( scaleOrg.x * x, scaleOrg.y * y, scaleOrg.z);
		}
	}
}
