/*
 * Popup window base. On awake it finds the PartsRoot child and creates a fade that runs on
 * absolute time. On start it starts the fade and opens the parts; exit closes the parts and ends
 * the fade, and clicking the fade triggers exit.
 */
using UnityEngine;

/// <summary>
/// KTUIPopupWindowBase
/// 
/// 
/// history
/// 2014/11/13	Self分離
/// 2015/11/06	LibsUI	内部でFadeを作成するように
/// </summary>

//KTUIPopupWindowBase
public class KTUIPopupWindowBase : KTUIWindowBase {
	protected GameObject objPartsRoot = null;
	protected KTUIFade fade = null;

	protected override void OnAwake(){
		base.OnAwake();
		objPartsRoot = gameObject.FindFromNameInChild("PartsRoot");
		objPartsRoot.SetLayerChildAll(gameObject);
		
		fade = this.CreateFade(-0.001f);
		fade.isAbsoluteTime = true;
	}
	protected override void OnStart(){
		base.OnStart();
		fade.FadeStart(false);
		objPartsRoot.Open(SE_ID.Default);
	}
	public virtual void OnClickFade(){
		Exit();
	}
	protected override void OnExit(){
		base.OnExit();
		gameObject.CloseDirect(objPartsRoot);
		fade.FadeEnd(false);
	}
}
