/*
 * List box viewport camera whose camera rect is never updated.
 */
using UnityEngine;



//リストボックスのビューポート
//なぜか、Viewport.csではボックスから出た時点で表示が止まらないので作成
public class KTUIListBoxViewport : CameraBase 
{
	protected override void UpdateCameraRect()
	{}
	
}
