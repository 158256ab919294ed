/*
 * SetList stores a set of GameObjects and tells the AnimationCos on the same object how many there
 * are. Each OnAnimationCosLoop then activates only the object at index modulo the list length.
 */
using UnityEngine;

public class AnimationCosObjectSwitcher : MonoBehaviour 
{
	//----- params -----
	
	//----- field -----
	
	private GameObject[]					asObjList = null;
	//----- method -----
	
	public void SetList(GameObject[] list )
	{
		asObjList = list;
		
		Init();
	}
	
	private void Init()
	{
		AnimationCos	aniCos	= this.gameObject.GetComponent<AnimationCos>();
		if( aniCos != null )
		{
			aniCos.enabled	= true;
			aniCos.m_nSyncCount	= asObjList != null ? asObjList.Length : 0;
		}
		
		ToggleObj( 0 );
	}
	
	public void OnAnimationCosLoop( int index )
	{
		ToggleObj( index );
	}
	
	
	public void ToggleObj( int index )
	{
		// 指定のIndexが見える
		if( asObjList!=null && 
			asObjList.Length > 1 )
		{
			index	= index % asObjList.Length;

			for( int i=0; i<asObjList.Length; i++ )
			{
				if( asObjList[i] != null )
				{
					asObjList[i].SetActive( i == index );
				}
			}
		}
	}
}
