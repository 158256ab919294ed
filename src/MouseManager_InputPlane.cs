/*
 * Routes pointer input to scene objects. GetHitObject picks the one frontmost object under a
 * point, using the enabled cameras, IsFrontObject ordering, disable planes, the key-disable
 * bitmask and an optional allowed button name. Up to eight pointers hold slots in pointDevices,
 * and each gets a trace object with a MouseManager_PointDevice script that keeps its target and
 * primary state. ProcessMultiTouch collects non-primary pointers on one shared target and sends
 * that target start, ongoing and end messages. CalcMouseOveredObject tracks the current and
 * previous hovered objects and switches button highlights.
 */
using UnityEngine;

/// <summary>
/// MouseManagerのマウス入力形態
/// </summary>
public class MouseManager_InputPlane : ExMonoBehaviour
{
	/// <summary>
	/// parentCamera converts pixel positions; objMouseTrace is instantiated once per pointer and
	/// objMouseTap once per press as a tap effect.
	/// </summary>
	public CameraBase parentCamera;
	public GameObject objMouseTrace;
	public GameObject objMouseTap;
	
	/// <summary>
	/// ポインタ数
	/// </summary>
	private const int nMaxPointDevice = 8;
	
	/// <summary>
	/// 各ポインタの情報
	/// </summary>
	private PointDevice[] pointDevices = new PointDevice[nMaxPointDevice];
	
	/// <summary>
	/// マルチタッチチェック用
	/// </summary>
	private PointDevice[] multiCheck = new PointDevice[nMaxPointDevice];
	
	/// <summary>
	/// マルチタッチ
	/// </summary>
	private GameObject objMultiTouch = null;
	/// <summary>
	/// The start values are taken when a multi-touch begins or when ResetMultiTouchMove is called;
	/// the end values are rewritten on each ProcessMultiTouch call.
	/// </summary>
	private Vector3 multiTouchStartPos;
	public  Vector3 multiTouchEndPos;
	private float multiTouchStartLength;
	public  float multiTouchEndLength;
	
	private Vector3 multiTouchVector {
		get {
			return new Vector3(multiTouchEndPos.x - multiTouchStartPos.x, multiTouchEndPos.y - multiTouchStartPos.y, multiTouchEndPos.z - multiTouchStartPos.z);
		}
	}
	
	/// <summary>
	/// Only x and y are scaled by fMousePos2Pos; z is left in its original units.
	/// </summary>
	private Vector3 multiTouchPosDown {
		get {
			return new Vector3(multiTouchStartPos.x * MouseManager.Instance.fMousePos2Pos, multiTouchStartPos.y * MouseManager.Instance.fMousePos2Pos, multiTouchStartPos.z);
		}
	}
	private Vector3 multiTouchPosNow {
		get {
			return new Vector3(multiTouchEndPos.x * MouseManager.Instance.fMousePos2Pos, multiTouchEndPos.y * MouseManager.Instance.fMousePos2Pos, multiTouchEndPos.z);
		}
	}
	public  Vector3 multiTouchPosVector {
		get {
			Vector3 posNow = multiTouchPosNow;
			return new Vector3(posNow.x - multiTouchPosDown.x, multiTouchPosNow.y - multiTouchPosDown.y, multiTouchPosNow.z - multiTouchPosDown.z);
		}
	}
	
	/// <summary>
	/// This is the change in summed finger spread since the start. For example, a start of 100 and
	/// a current 150 give 50, so fingers spreading apart read positive.
	/// </summary>
	public float multiTouchLength {
		get {
			return multiTouchEndLength - multiTouchStartLength;
		}
	}
	
	/// <summary>
	///使用できるボタン名
	/// </summary>
	public static string szOnlyArrowedButton = null;

	/// <summary>
	/// インスタンス
	/// </summary>
	public static MouseManager_InputPlane Instance {get;private set;}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MouseManager_InputPlane ()
	{
		// Whichever instance was constructed last becomes Instance.
		Instance = this;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void OnStart ()
	{
		base.OnStart();
	}

	/// <summary>
	/// マウスダウンのリセット
	/// </summary>
	public void ResetMouseDown ()
	{
		//ポインタを１つずつ消す
		for(int i=0; i<nMaxPointDevice; i++) {
			if(pointDevices[i] != null) {
				if(pointDevices[i].script != null) {
					// Each pointer's script is cancelled before its slot is cleared.
					pointDevices[i].script.Cancel();
				}
				pointDevices[i] = null;
			}
		}
		
		//子オブジェクトを消す
		foreach(Transform t in transform) {
			// This removes the trace and tap objects that CreatePointDevice parents under this
			// transform.
			Destroy(t.gameObject);
		}
	}

	/// <summary>
	/// 手前のオブジェクトか
	/// </summary>
	public static bool IsFrontObject (GameObject obj, float fDepth, GameObject objFrom, float fDepthFrom)
	{
		// Returns true when obj should replace objFrom as the frontmost. With no current holder,
		// the first candidate always wins.
		if (objFrom == null) {
			return true;
		}
		// A scroll-bar link between the two objects decides the result before any depth
		// comparison.
		if (KTUIScrollBar.IsScrollBarConnectedTo(obj, objFrom)) {
			return true;
		} else if (KTUIScrollBar.IsScrollBarConnectedTo(objFrom, obj)) {
			return false;
		}

		bool isSamePlane = false;

		// A higher camera depth is nearer. Equal depths fall through to the tie-breakers below,
		// and a lower depth loses.
		if (fDepthFrom < fDepth) {
			return true;
		} else if (fDepthFrom == fDepth) {
			//同じカメラになった場合は重なり順で判定
			if (obj.GetComponent<Camera>() != null) {		//物の方がカメラの場合は、手前のオブジェクトが後から来ても採用しない。
				return false;
			} else if (objFrom.GetComponent<Camera>() != null) {		//手前のクラスがカメラの場合は、必ずこっちを採用。
				return true;
			} else if (obj.GetComponent<Renderer>() != null && objFrom.GetComponent<Renderer>() != null) {
				if (obj.GetComponent<Renderer>().sortingLayerID == objFrom.GetComponent<Renderer>().sortingLayerID) {
					//同じレイヤーの場合はソーティングオーダーで判定
					if (obj.GetComponent<Renderer>().sortingOrder > objFrom.GetComponent<Renderer>().sortingOrder) {
						return true;
					} else if (obj.GetComponent<Renderer>().sortingOrder == objFrom.GetComponent<Renderer>().sortingOrder) {
						isSamePlane = true;
					}
				} else {
					// When the sorting layers differ, each layer name is converted to a rank. A
					// higher rank wins; otherwise the result falls to the final false.
					int orderLayer = StringExtension.Conv2SortingLayerOrder(obj.GetComponent<Renderer>().sortingLayerName);
					int orderLayerFrom = StringExtension.Conv2SortingLayerOrder(objFrom.GetComponent<Renderer>().sortingLayerName);
					if (orderLayer > orderLayerFrom) {
						return true;
					}
				}
			} else {
				// Without renderers on both objects, only the Z position can break the tie.
				isSamePlane = true;
			}
		} else {
			return false;
		}
		
		//さらに最終判断。Z座標値。
		if (isSamePlane) {
			Vector3 pos = obj.transform.position;
			// A smaller world Z wins. On equal Z the result is false, so the earlier candidate is
			// kept.
			if (pos.z < objFrom.transform.position.z) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// マウスの下の特定のオブジェクトを取得
	/// </summary>
	private GameObject GetHitObject (Vector3 point, bool isSimple = false)
	{
		// The point is wrapped in a ColliderList, and the objTransfer redirect is always applied.
		return GetHitObject(new MouseCollider.ColliderList(point), true, isSimple);
	}
	public GameObject GetHitObject (MouseCollider.ColliderListBase colliders, bool isMouseCheck, bool isSimple = false)
	{
		if (colliders == null) {
			return null;
		}
		
		GameObject objFrontest = null;
		// -999.9 is never compared, because IsFrontObject accepts any candidate while objFrontest
		// is still null.
		float fFrontestDepth = -999.9f;

		GameObject objFrontest_Disable = null;
		float fFrontestDepth_Disable = -999.9f;
		bool isAttentioneAFrontest_Disable = false;

		//選択できるカメラをチェックしておく
		CameraBase[] cameras = CameraBase.GetCameraList();
		if (cameras == null) {
			return null;
		}
		// These cached arrays are reallocated only when the camera count changes.
		if (isEnableCamera == null || isEnableCamera.Length != cameras.Length) {
			isEnableCamera = new bool[cameras.Length];
		}
		if (cameraComponents == null || cameraComponents.Length != cameras.Length) {
			cameraComponents = new Camera[cameras.Length];
		}
		for(int i=0; i<cameras.Length; i++) {
			isEnableCamera[i] = cameras[i].isShow;
			cameraComponents[i] = cameras[i].GetComponent<Camera>();
		}
		for(int i=0; i<cameras.Length; i++) {
			// A visible camera that clears with something other than Depth or Nothing hides
			// everything beneath it. For example, cameras at depths 0 and 1 where depth 1 clears
			// to a colour leave only depth 1 selectable.
			if (isEnableCamera[i] && cameraComponents[i].clearFlags != CameraClearFlags.Depth && cameraComponents[i].clearFlags != CameraClearFlags.Nothing) {
				for(int j=0; j<cameras.Length; j++) {
					if (cameraComponents[j].depth < cameraComponents[i].depth) {		//奥にあるカメラを無効化
						isEnableCamera[j] = false;
					}
				}
			}
		}

		Vector2 mouseViewportPos = Vector2.zero;
		if (isSimple) {
			// The viewport position is read only for simple checks; otherwise zero is passed to
			// IsInside.
			mouseViewportPos = colliders.GetMouseViewportPos();
		}

		//すべてのゲームオブジェクトを調べる
		for (int j=0; j<colliders.GetLength(); j++) {
			//コライダーが最初から無効ならスキップ
			if (!colliders.IsEnabled(j)) {
				continue;
			}
			GameObject g = colliders.GetGameObject(j);
			if (g == null || g == gameObject) {
				continue;
			}

			//名前で排除
			string stgName = g.name;
			// These named helper objects are never hit candidates.
			switch (stgName) {
			case "MousePlane":
			case "KeyDisabler":
				continue;
			}

			//親のオブジェクトが非表示ならスキップ
			if (!g.isParentActive()) {
				continue;
			}

			Camera cameraNow = null;
			//カメラが選択できないならスキップ
			for (int i=0; i<cameras.Length; i++) {
				// The first camera in list order whose culling mask includes the object's layer
				// and is still enabled decides the object's depth.
				if ((cameraComponents[i].cullingMask & (1<<g.layer)) != 0) {
					if (isEnableCamera[i]) {
						cameraNow = cameraComponents[i];
						break;
					}
				}
			}
			
			// An object that no enabled camera renders gets -200, so candidates on cameras deeper
			// than that rank in front of it.
			float depthCamera = -200.0f;
			if (cameraNow != null) {
				depthCamera = cameraNow.depth;
			}

			//いったん、無効化状態関係なくチェックして、無効か判断
			if (isSimple && colliders is MouseCollider.ColliderList) {
				MouseCollider.HitPlane hitType = (colliders as MouseCollider.ColliderList).GetHitPlane(j);
				// A disable plane that is frontmost among disable planes is recorded and may
				// itself become the hit, and the inside test is skipped. A disable plane behind
				// another one falls through to the normal inside test.
				if (hitType == MouseCollider.HitPlane.DisablePlane) {
					if(IsFrontObject(g, depthCamera, objFrontest_Disable, fFrontestDepth_Disable)) {
						objFrontest_Disable = g;
						fFrontestDepth_Disable = depthCamera;
						isAttentioneAFrontest_Disable = true;
						if (IsFrontObject(g, depthCamera, objFrontest, fFrontestDepth)) {
							objFrontest = g;
							fFrontestDepth = depthCamera;
						}
						continue;
					}
				}
			} else {
				// Non-simple checks read the disable marking from the object's components instead
				// of from the collider list.
				ExMonoBehaviour[] scripts = g.GetComponents<ExMonoBehaviour>();
				if (scripts != null) {
					bool isContinue = false;
					for(int i=0;i<scripts.Length; i++) {
						if(scripts[i].keyDisableType == MouseCollider.HitPlane.DisablePlane) {
							if(IsFrontObject(g, depthCamera, objFrontest_Disable, fFrontestDepth_Disable)) {
								objFrontest_Disable = g;
								fFrontestDepth_Disable = depthCamera;
								isAttentioneAFrontest_Disable = true;
								if (IsFrontObject(g, depthCamera, objFrontest, fFrontestDepth)) {
									objFrontest = g;
									fFrontestDepth = depthCamera;
								}
								isContinue = true;
								break;
							}
						}
					}
					if (isContinue) {
						continue;
					}
				}
			}
			
			//とりあえず、タッチしているか
			if (colliders.IsInside(j, cameraNow, mouseViewportPos, isSimple)) {
				if (IsFrontObject(g, depthCamera, objFrontest, fFrontestDepth)) {
					objFrontest = g;
					fFrontestDepth = depthCamera;
				}
			}
		}

		//親が居たら親を採用
		if (isMouseCheck && objFrontest != null) {
			//MouseCollider()の子コライダーはきちんと親を参照する
			MouseCollider mc = objFrontest.GetComponent<MouseCollider>();
			if (mc != null) {
				if (mc.objTransfer != null) {
					// A child MouseCollider hands the hit to its objTransfer object.
					objFrontest = mc.objTransfer;
				}
			}
		}

		//処理無しで親指定されていたら捨てる。
		if (objFrontest != null) {
			ExMonoBehaviour[] scripts = objFrontest.GetComponents<ExMonoBehaviour>();
			if (scripts != null) {
				bool isExist = false;
				for(int j=0; j<scripts.Length; j++) {
					MouseProcessType mpt = scripts[j].GetMouseProcessType();
					if (mpt != MouseProcessType.None) {
						isExist = true;
						break;
					}
				}
				// A hit with no component that reports a mouse process type, including one with no
				// ExMonoBehaviour at all, is discarded.
				if (!isExist) {
					objFrontest = null;
				}
			}

			//キー入力不可チェック（コライダーの手前プレーンのスクリプトの方が手前だったらスキップ）
			if (objFrontest != null && (IsDisableKey() || isAttentioneAFrontest_Disable)) {
				bool isSkip = true;

				if (scripts != null) {
					//無効化を無視する場合はスキップしない
					for (int j=0; j<scripts.Length; j++) {
						if (scripts[j].keyDisableType == MouseCollider.HitPlane.IgnoreDisable) {
							isSkip = false;
							break;
						}
					}
					if (objFrontest_Disable != null) {
						if (objFrontest == objFrontest_Disable) {
							isSkip = false;
						} else if (IsFrontObject(objFrontest, fFrontestDepth, objFrontest_Disable, fFrontestDepth_Disable)) {
							isSkip = false;
						}
					}
				}

				if (isSkip) {	//入力を殺す（入力だけ、入力受け渡しは可能）
					objFrontest = null;
				}
			}
		}

		//単語がONLYの場合は、該当ボタン以外は拾わない
		if (objFrontest != null && szOnlyArrowedButton != null) {
			bool isArrow = false;
			if (objFrontest.GetComponent<KTUIButton>() != null) {
				KTUIButton button = objFrontest.GetComponent<KTUIButton>();
				if (button.isSystemButton) {
					isArrow = true;
				}
			}
			// In allowed-button mode, only system buttons, the object with the allowed name, or
			// one named "Bar" pass.
			if (!isArrow && szOnlyArrowedButton != objFrontest.name && objFrontest.name != "Bar") {
				objFrontest = null;
			}
		}
		
		return objFrontest;
	}
	
	/// <summary>
	/// ポインタの情報
	/// </summary>
	public class PointDevice
	{
		/// <summary>
		/// id is the caller's pointer id; gameObj and script stay null until CreatePointDevice
		/// fills them.
		/// </summary>
		public int id;
		public GameObject gameObj;
		public MouseManager_PointDevice script;

		public PointDevice (int i)
		{
			id = i;
			gameObj = null;
			script = null;
		}
	}

	/// <summary>
	/// PointDeviceを取得(指定したIDのものがなければ作成する。)
	/// </summary>
	private PointDevice GetPointDevice(int id, bool isCreate, bool isErase = false)
	{
		//同じIDがあるか探す
		int nEmpty = -1;
		// This searches every slot for the id and remembers the lowest empty slot. With all eight
		// slots busy and no match, it returns null even when isCreate is set.
		for (int i=0; i<nMaxPointDevice; i++) {
			if (pointDevices[i] != null) {
				if (pointDevices[i].id == id) {			//すでに登録済みの場合
					PointDevice tmp = pointDevices[i];
					// With isErase, the slot is cleared but the entry is still returned, so the
					// caller can finish it.
					if(isErase) {
						pointDevices[i] = null;
					}
					return tmp;
				}
			} else {
				if(nEmpty < 0) {
					nEmpty = i;
				}
			}
		}
		//空っぽがあった場合は追加する
		if (isCreate && nEmpty >= 0) {
			pointDevices[nEmpty] = new PointDevice (id);
			return pointDevices[nEmpty];
		}
		
		return null;
	}
	
	/// <summary>
	/// ポインタを作成
	/// </summary>
	public void CreatePointDevice (int id, Vector3 p)
	{
		//ポインタ取得（なければ作成）
		PointDevice point = GetPointDevice(id, true, false);
		if (point != null) {
			// A repeated press for a pointer that already has a trace object is ignored.
			if (point.gameObj != null) {
				return ;
			}
			
			GameObject obj = GetHitObject(p, false);
			if (obj != null) {
				for(int i=0; i<nMaxPointDevice; i++) {
					if(pointDevices[i] != null && pointDevices[i].script != null && pointDevices[i].script.objMouseDown != null) {
						// The new pointer gets no target if any existing pointer holds a different
						// object, or holds the same object without EnableMultiTouch.
						if( obj != pointDevices[i].script.objMouseDown) {		//マルチタッチ不可
							obj = null;
							break;
						} else {
							if( (pointDevices[i].script.mouseProcessType & MouseProcessType.EnableMultiTouch) == 0 ) {
								obj = null;
								break;
							}
						}
					}
				}
			}
			bool isPrimary = (obj != null)? true: false;		//とりあえずメイン動作から開始するならtrue
			if (obj != null) {		//同じポインタが存在していて
				for(int i=0; i<nMaxPointDevice; i++) {
					if(pointDevices[i] != null && pointDevices[i].script != null && obj == pointDevices[i].script.objMouseDown ) {
						// When another pointer already holds this target, it leaves primary mode
						// and the new one does not start primary. Neither is then primary, which
						// is what ProcessMultiTouch needs.
						pointDevices[i].script.FinishPrimary();		//その動作を終了
						isPrimary = false;
					}
				}
			}
			
			//タッチ物体作成
			Vector3 pTouch = parentCamera.GlobalPixel2Pos(p);
			// Z is fixed at 1 for trace and tap objects.
			pTouch.z = 1.0f;
			point.gameObj = (GameObject)Object.Instantiate(objMouseTrace, pTouch, Quaternion.identity);
			point.gameObj.transform.parent = transform;
			EffectShuriken tt = point.gameObj.AddComponent<EffectShuriken>();
			tt.isAutoSpeed = false;
			tt.isAutoDelete = false;
			// The trace effect loops without auto-deletion, so it lives until ResetMouseDown
			// destroys it.
			tt.SetLoop(true);
			
			//マウススクリプト設定
			point.script = point.gameObj.AddComponent<MouseManager_PointDevice>();
			// The target passed here may be null; the pointer still exists and only traces.
			point.script.Init(parentCamera, this, obj, p);
			if (isPrimary) {
				point.script.StartPrimary(true);
			}
			
			//タッチエフェクト作成
			GameObject eft = (GameObject)Object.Instantiate(objMouseTap, pTouch, Quaternion.identity);
			eft.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
			eft.transform.parent = transform;
			EffectShuriken tte = eft.AddComponent<EffectShuriken>();
			tte.isAutoSpeed = false;
			
			this.gameObject.SetLayerChildAll(this.gameObject, 0);
		}
	}
	
	/// <summary>
	/// ポインタの数を取得
	/// </summary>
	public int GetDeviceNum ()
	{
		int n = 0;
		for (int i =0; i<nMaxPointDevice; i++) {
			if(pointDevices[i] != null) {
				n++;
			}
		}
		return n;
	}
	
	/// <summary>
	/// ポインタを移動
	/// </summary>
	public void MovePointDevice (int id, Vector3 p)
	{
		// Moves for unknown ids are ignored.
		PointDevice point = GetPointDevice(id, false, false);
		if (point != null) {
			point.script.MoveTo(p);
		}
	}
	
	/// <summary>
	/// ホイール入力を通知
	/// </summary>
	public void WheelPointDevice (int id, Vector3 p, float fWheel)
	{
		GameObject obj = GetHitObject(p, false);
		if (obj != null) {
			// The wheel event goes only to the hit object, and a missing handler is not an error.
			obj.SendMessage("OnMouseWheel", new MouseManager_EventParamDirect(p, fWheel), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// ポインタを削除
	/// </summary>
	public void ReleaserAllDevice()
	{
		for (int i =0; i<nMaxPointDevice; i++) {
			if(pointDevices[i] != null) {
				// Every pointer is released as a cancel.
				ReleasePointDevice(pointDevices[i].id, true);
			}
		}
	}
	
	/// <summary>
	/// ポインタを削除
	/// </summary>
	public void ReleasePointDevice (int id, bool isCancel=false)
	{
		// The slot is erased first, so the promotion loop below sees only the remaining pointers.
		PointDevice point = GetPointDevice(id, false, true);
		if (point != null) {
			bool bPrimary = (point.script.objMouseDown != null);
			point.script.Release(isCancel);
			if ( bPrimary ) {
				PointDevice next = null;
				bool isNext = false;
				// Promotion happens only when exactly one remaining pointer holds a target. For
				// example, with two such pointers, isNext returns to false and neither becomes
				// primary.
				for (int i =0; i<nMaxPointDevice; i++) {
				 	if(pointDevices[i] != null && pointDevices[i].script.objMouseDown != null) {
						if (next == null) {		//何番目かがメインになる
							next = pointDevices[i];
							isNext = true;
						} else {
							isNext = false;
						}
					}
				}
				if (isNext && next != null) {
					next.script.ResetMove();
					next.script.StartPrimary(false);
				}
			}
		}
	}
	

	/// <summary>
	/// マルチタッチの初期化
	/// </summary>
	public void ResetMultiTouchMove ()
	{
		// The current centroid and spread become the new baseline, so the delta properties read
		// zero until fingers move.
		multiTouchStartPos = multiTouchEndPos.Duplicate();
		multiTouchStartLength = multiTouchEndLength;
	}
	

	/// <summary>
	/// These are per-call caches for GetHitObject, kept between calls to avoid reallocating.
	/// </summary>
	private bool[] isEnableCamera;
	private Camera[] cameraComponents;

	/// <summary>
	/// 複数のポインタが動いている場合はマルチタッチ
	/// </summary>
	public void ProcessMultiTouch ()
	{
		//何かのオブジェクトに重なる必要がある
		GameObject obj = null;
		int nCheckPointNum = 0;
		for (int i =0; i<nMaxPointDevice; i++) {
			if (pointDevices[i] != null && pointDevices[i].script.objMouseDown != null) {
				if (obj != null) {
					// Pointers on different targets, or any primary pointer among them, cancel the
					// gathering.
					if (obj != pointDevices[i].script.objMouseDown) {		//ひとまとめには出来ない
						nCheckPointNum = 0;
						break;
					}
				}
				if (pointDevices[i].script.isPrimary) {
					nCheckPointNum = 0;
					break;
				}
				obj = pointDevices[i].script.objMouseDown;
				multiCheck[nCheckPointNum] = pointDevices[i];
				nCheckPointNum++;
			}
		}
		// The end message is sent when the gathered target changes or fewer than two pointers
		// remain; its count may be zero or one.
		if (objMultiTouch != obj || nCheckPointNum <= 1) {
			if (objMultiTouch != null) {		//終了通知
				objMultiTouch.SendMessage("OnEndMultiTouch", new MouseManager_EventParam_MultiTouch(this, multiCheck, nCheckPointNum), SendMessageOptions.DontRequireReceiver);
			}
			objMultiTouch = null;
		}

		if(nCheckPointNum > 1 && obj != null) {
			//マルチタッチ対応かどうか
			ExMonoBehaviour mb = obj.GetComponent<ExMonoBehaviour>();
			if (mb != null) {
				MouseProcessType mpt = mb.GetMouseProcessType();
				if ( (mpt & MouseProcessType.EnableMultiTouch) != 0 ) {
					// The centroid is the average touch position, and the spread is the sum of
					// distances from it. For example, points at x=0 and x=10 give centroid 5 and
					// spread 10 before scaling.
					multiTouchEndPos = Vector3.zero;				//マルチタッチ解析
					for (int i =0; i<nCheckPointNum; i++) {
						multiTouchEndPos += multiCheck[i].script.touchEndPos;
					}
					multiTouchEndPos /= nCheckPointNum;
					multiTouchEndLength = 0.0f;
					for (int i =0; i<nCheckPointNum; i++) {
						multiTouchEndLength += (multiCheck[i].script.touchEndPos - multiTouchEndPos).magnitude;
					}
					multiTouchEndLength *= MouseManager.Instance.fMousePos2Pos;
					
					// On the first qualifying frame the baseline is captured before
					// OnStartMultiTouch, so the first deltas are zero.
					if (objMultiTouch == null) {		//開始通知
						multiTouchStartPos = multiTouchEndPos.Duplicate();
						multiTouchStartLength = multiTouchEndLength;
						objMultiTouch = obj;
						objMultiTouch.SendMessage("OnStartMultiTouch", new MouseManager_EventParam_MultiTouch(this, multiCheck, nCheckPointNum), SendMessageOptions.DontRequireReceiver);
					} else {
						objMultiTouch.SendMessage("OnMultiTouching", new MouseManager_EventParam_MultiTouch(this, multiCheck, nCheckPointNum), SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}

	/// <summary>
	///キー入力を無効化にする理由
	/// </summary>
	public enum KeyDisableReason
	{
		/// <summary>
		/// Each value except All is a bit index in m_uKeyDisable. All is used only to clear
		/// everything or to ask whether any reason is set.
		/// </summary>
		All = -1,
		Common = 0,		//基本形。機能不可のフラグとして使える。
		SwitchScene = 1,	//シーン切り替え。
		BattleEffect = 2,		//バトル演出
		OtherEffect = 3,		//その他演出
	}

	/// <summary>
	/// Bit n is set while reason n is active. For example, Common and SwitchScene together give 3.
	/// </summary>
	private uint m_uKeyDisable = 0;

	/// <summary>
	/// キー入力無効化する
	/// </summary>
	public void SetKeyDisable (bool isSet = true, KeyDisableReason reason = KeyDisableReason.Common) {
		if(isSet) {
			if(reason == KeyDisableReason.All) {
				// All cannot be set, only cleared.
				throw new System.NotSupportedException();
			}
			m_uKeyDisable |= (uint)(1<<((int)reason));
			// Disabling input also resets the pointers' held presses.
			MouseManager.Instance.ResetMouseDown();
		} else {
			if(reason == KeyDisableReason.All) {
				m_uKeyDisable = 0;
			} else {
				m_uKeyDisable &= ~(uint)(1<<((int)reason));
			}
		}
	}


	/// <summary>
	/// キー無効化を有効化する
	/// </summary>
	public void EnableKey (KeyDisableReason reason = KeyDisableReason.Common) {
		SetKeyDisable(false, reason);
	}

	/// <summary>
	/// キー無効化を無効化する
	/// </summary>
	public void DisableKey (KeyDisableReason reason = KeyDisableReason.Common) {
		SetKeyDisable(true, reason);
	}

	/// <summary>
	/// キー無効化
	/// </summary>
	public bool IsDisableKey (KeyDisableReason reason = KeyDisableReason.All) {
		if(reason == KeyDisableReason.All) {
			return (m_uKeyDisable != 0);
		}
		return ((m_uKeyDisable & (uint)(1<<((int)reason))) != 0);
	}





	/// <summary>
	/// The previous values are the ones from the last CalcMouseOveredObject call.
	/// </summary>
	private GameObject objPrevMouseOvered;
	private KTUIButton buttonPrevMouseOvered;


	private GameObject objCurrentMouseOvered;
	private KTUIButton buttonCurrentMouseOvered;

	/// <summary>
	/// マウスオーバー中のオブジェクトを取得
	/// </summary>
	public GameObject GetCurrentMouseOvered()
	{
		return objCurrentMouseOvered;
	}

	/// <summary>
	/// 以前のマウスオーバーオブジェクトを取得
	/// </summary>
	public GameObject GetPrevMouseOvered()
	{
		return objPrevMouseOvered;
	}

	/// <summary>
	/// マウスオーバーオブジェクトを更新
	/// </summary>
	public void CalcMouseOveredObject(Vector3 pos)
	{
		objPrevMouseOvered = objCurrentMouseOvered;
		buttonPrevMouseOvered = buttonCurrentMouseOvered;
		objCurrentMouseOvered = GetHitObject(pos, true);
		if(objCurrentMouseOvered != null) {
			buttonCurrentMouseOvered = objCurrentMouseOvered.GetComponent<KTUIButton>();
		} else {
			buttonCurrentMouseOvered = null;
		}

		if(buttonPrevMouseOvered != null) {
			// The previous button is cleared first, so a button still hovered ends up highlighted
			// again.
			buttonPrevMouseOvered.isHighlighted = false;
		}
		if(buttonCurrentMouseOvered != null) {
			buttonCurrentMouseOvered.isHighlighted = true;
		}
	}
}
