/*
 * Scrolls a group of child objects inside a clipped window. OnAwake creates a child viewport
 * camera drawn one depth above the parent camera and moves the drag root under it. OnStart
 * measures the window from the range object, adds a mouse collider of that size, destroys the
 * range object and, if isShowScroll is set, creates a vertical scroll bar. Each OnUpdate fits the
 * viewport camera to the collider on screen, recomputes the drag limits when flagged, applies the
 * pending scroll vector and then lets it decay. Slide events feed that vector, mouse-down and
 * scroll bar events zero it, and the wheel scrolls one step directly.
 */
using UnityEngine;
using System;

public class KTUIScrollView : ExMonoBehaviour
{
	// ---------------------------------------
	// Define
	// ---------------------------------------
	public GameObject objectRange;// 表示エリア
	/// <summary>
	/// When true, UpdateListItem pins the drag root to x = 0 and the list counts as vertical, which
	/// is the only mode the scroll bar code runs in.
	/// </summary>
	public bool isFixX = true;// X固定
	public bool isFixY = false;// Y固定
	public bool isVerticalAdd{get{return isFixX;}}	// 縦方向追加リストかどうか
	public bool isEnableScroll = true;// スクロールを有効にするかどうか
	public bool isShowScroll = true;// スクロールバー
	/// <summary>
	/// Set this to make the next OnUpdate remeasure the drag root's bounds; UpdateListItem clears
	/// it again.
	/// </summary>
	public bool isUpdateListItem = true;// スクロール対象に変更があるかどうか
	public bool IsScrolling{get{return this.isScrolling;}}

	private GameObject objectScrollBar;
	private KTUIScrollBar scriptScrollBar;
	private Camera cameraParent;

	/// <summary>
	/// Stays true until the first OnSliding of a frame. That event replaces vectScroll and later
	/// events in the same frame add to it, and OnUpdate sets the flag back every frame.
	/// </summary>
	private bool isResetScroll = true;
	/// <summary>
	/// Scroll to apply each frame, in world units. OnUpdate multiplies it by 0.1^deltaTime after
	/// use, keeping 10% per second: at 30 fps each frame keeps about 92.6%, which gives inertia
	/// after a slide ends.
	/// </summary>
	private Vector3 vectScroll = Vector3.zero;// スクロール量

	public GameObject objectDrag;
	public GameObject objectViewport;
	/// <summary>
	/// Bounds of everything under the drag root, from CalcBounds; its height becomes the scroll bar
	/// total.
	/// </summary>
	private Bounds boundsDrag;// 自動移動範囲
	/// <summary>
	/// Range the drag root's local position is clamped to; on a fixed axis both ends are 0.
	/// </summary>
	private Bounds boundsMove;// ユーザーが移動できる最大範囲
	private const float fSafeRange = 0.16f;// コライダー判定のブレ対策
	private MouseCollider boxCollider;

	private Camera cameraViewport;// ビューポートカメラ
	private KTUIListBoxViewport cameraListBoxViewport;
	public LayerID viewportLayerID = LayerID.NotChange;
	/// <summary>
	/// Visible window in drag-root local units, built by UpdateRange; its height sets the scroll
	/// bar's length and page.
	/// </summary>
	private Rect range;

	private bool isScrolling; // スクロール中フラグ
	private float fScrollAlpha;

	/// <summary>
	/// Set by SetCenterItem and DeleteAllItems; the next Scroll moves the drag root to dragPosSet
	/// and clears the flag.
	/// </summary>
	private bool isDragPosSet;
	private Vector3 dragPosSet = Vector3.zero;
	[HideInInspector]public Vector2 viewportOffsetPos = Vector2.zero;
	[HideInInspector]public Vector2 viewportOffsetSize = Vector2.zero;
	[HideInInspector]public bool isRender = true;
	
	/// <summary>
	/// Only its height is read, as the wheel step; it starts at 1.
	/// </summary>
	private Rect recentItemBound = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
	
	private GameObject objectScrollBar_Bar;
	private GameObject objectScrollBar_Base;
	// ---------------------------------------
	// Events
	// ---------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();

		this.cameraParent = this.gameObject.GetCamera();

		// An unset viewport layer falls back to the range object's layer, so objectRange must be
		// assigned before OnAwake.
		if(this.viewportLayerID == LayerID.NotChange){
			this.viewportLayerID = (LayerID)this.objectRange.layer;
		}
		
		this.objectViewport = new GameObject("ViewPort");
		this.objectViewport.layer = (int)this.viewportLayerID;
		this.objectViewport.transform.parent = this.transform;
		this.objectViewport.transform.localPosition = Vector3.zero;
		this.objectViewport.transform.localRotation = Quaternion.identity;
		this.objectViewport.transform.localScale = Vector3.one;
		
		// The depth of one above the parent camera makes the clipped list draw over the parent's
		// image.
		this.cameraListBoxViewport = this.objectViewport.AddCameraComponent<KTUIListBoxViewport>((LayerID)this.objectViewport.layer,
			this.cameraParent.depth + 1.0f,
			false);
		
		this.cameraViewport = this.objectViewport.GetComponent<Camera>();
		// The viewport camera renders into the same target as the UI root camera.
		this.cameraViewport.targetTexture = KTUIRoot.Instance.GetComponent<Camera>().targetTexture;
		
		// ビューポートとScrollViewの親子関係を設定

		this.objectDrag.transform.SetParent(this.objectViewport.transform);
	}

	protected override void OnStart()
	{
		base.OnStart();
		// 表示エリア更新
		this.UpdateRange();

		// ボックスコライダー
		this.boxCollider = this.gameObject.AddComponent<MouseCollider>();
		// The collider covers the range object's area plus the viewport offsets. UpdateListItem
		// and UpdateCameraViewport read its size and center, so it must exist before either of
		// them runs.
		this.boxCollider.center = new Vector2(this.objectRange.transform.localPosition.x + viewportOffsetPos.x, this.objectRange.transform.localPosition.y + viewportOffsetPos.y);
		this.boxCollider.size = new Vector2(this.objectRange.transform.localScale.x + viewportOffsetSize.x, this.objectRange.transform.localScale.y + viewportOffsetSize.y);

		// MeshとTextureの参照を保持しているので所持者は削除しなければいけない
		GameObject.Destroy(this.objectRange);
		// From here on UpdateRange does nothing, so range keeps the value measured above.
		this.objectRange = null;

		// アイテム更新
		bool isUpdateItem = this.isUpdateListItem;
		// UpdateListItem clears isUpdateListItem; saving and restoring the flag keeps a per-frame
		// remeasure that was requested in the inspector.
		this.UpdateListItem();
		this.isUpdateListItem = isUpdateItem;

		// スクロールバー生成

		if(this.isShowScroll)
		{
			// The bar is parented to this object at unit scale and given this object's layer.
			this.objectScrollBar = GameObject.Instantiate(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.ScrollBar)) as GameObject;
			this.objectScrollBar.transform.parent = this.transform;
			this.objectScrollBar.transform.localScale = Vector3.one;
			this.objectScrollBar.SetLayerChildAll(this.gameObject, 0);
			
			// スクロールバーに通知を送る
			this.scriptScrollBar = this.objectScrollBar.GetComponent<KTUIScrollBar>();
			// Sizing needs scriptScrollBar and range, and both are set by now.
			this.UpdateScrollBarSize();
			this.UpdateScrollBarPosition();
			if(this.scriptScrollBar != null){
				this.scriptScrollBar.SetMouseMessageReceiver(this.gameObject);
			}

			this.objectScrollBar_Bar = this.scriptScrollBar.objBar;
			KTUIScrollBar.RegisterScrollBar(this.objectScrollBar_Bar);

			this.objectScrollBar_Base = this.scriptScrollBar.objBase;
			KTUIScrollBar.RegisterScrollBar(this.objectScrollBar_Base);

			// Both bar parts get this object, the drag root and each child the drag root has at
			// this point registered as scrolled items.
			KTUIScrollBar.RegisterScrolledItem(this.objectScrollBar_Bar, this.gameObject);
			KTUIScrollBar.RegisterScrolledItem(this.objectScrollBar_Base, this.gameObject);

			if(this.objectDrag != null){
				KTUIScrollBar.RegisterScrolledItem(this.objectScrollBar_Bar, this.objectDrag);
				KTUIScrollBar.RegisterScrolledItem(this.objectScrollBar_Base, this.objectDrag);

				foreach(Transform child in this.objectDrag.transform){
					KTUIScrollBar.RegisterScrolledItem(this.objectScrollBar_Bar, child.gameObject);
					KTUIScrollBar.RegisterScrolledItem(this.objectScrollBar_Base, child.gameObject);
				}
			}
		}

		// ビューポートカメラ設定
		this.UpdateCameraViewport();
		this.cameraListBoxViewport.isRender = false;

		// ビューポートカメラ以下をリストのビューポートにできるだけ通常描画にする
		this.objectDrag.SetLayerChildAll(this.objectViewport, 0);
		// スクロールをなくす
		this.vectScroll = Vector3.zero;
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
		
		KTUIScrollBar.UnregisterScrollBar(this.objectScrollBar_Bar);
		KTUIScrollBar.UnregisterScrollBar(this.objectScrollBar_Base);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// ビューポートカメラ追従
		this.UpdateCameraViewport();

		// Remeasures only when flagged; otherwise the limits from the last UpdateListItem call
		// stay in use.
		if(this.isUpdateListItem)
		{
			// スクロールを有効にするための更新
			this.UpdateListItem();
		}
		// スクロール
		this.Scroll(this.vectScroll);
	
		// バー更新
		this.UpdateScrollBarSize();
		
		// スクロール反映
		this.vectScroll *= Mathf.Pow(0.1f, Time.deltaTime);
		
		// スクロール操作中は全てリセット
		this.isResetScroll = true;
	}

	/// <summary>
	/// Moves the viewport object, its camera's culling mask and all drag-root children to layer
	/// nID, so the viewport camera keeps seeing the list. The mask is a single bit, so layer 9
	/// gives 512.
	/// </summary>
	public void ChangeViewportLayerID(LayerID nID){
		this.viewportLayerID = nID;

		this.objectViewport.layer = (int)nID;
		this.cameraViewport.cullingMask = 1 << (int)nID;
		this.objectDrag.SetLayerChildAll(this.objectViewport, 0);
	}

	// ---------------------------------------
	// Scroll
	// ---------------------------------------

	// スクロール系

	protected void Scroll(Vector3 vect)
	{
		// リストサイズ変更によるスクロールバーの更新
		// ドラッグの後にバーを更新することによってスクロールがぶれるのを防ぐ
		if (this.isDragPosSet && this.scriptScrollBar != null) {
			this.UpdateScrollBarSize();
			this.scriptScrollBar.UpdateBar();
		}

		// With a visible bar, the bar's pos is what moves the list. This branch only converts the
		// wanted drag y into pos, and UpdateScrollBarSize later turns pos back into the drag
		// root's y. vect.x is ignored here.
		if (this.scriptScrollBar != null && this.scriptScrollBar.IsShowingScrollBar ()) {
			// 拡大縮小0の時に計算異常みたいなのでガード
			if ((Mathf.Abs (this.transform.lossyScale.x) > 0.0001f) && (Mathf.Abs (this.transform.lossyScale.y) > 0.0001f)) {
		
				// 設定があれば優先
				bool isSetted = false;
				if (this.isDragPosSet) {
					this.objectDrag.transform.localPosition = new Vector3 (this.dragPosSet.x, this.dragPosSet.y, this.objectDrag.transform.localPosition.z);
					this.isDragPosSet = false;
					isSetted = true;
				}
				if (vect != Vector3.zero || isSetted) { // セットがあったり、入力があったら更新
					// バー更新
					float fScrollY = this.objectDrag.transform.localPosition.y + (vect.y / this.transform.lossyScale.y);
					Vector3 posScroll = this.ClampDragObjectPos (new Vector3 (this.objectDrag.transform.localPosition.x, fScrollY, this.objectDrag.transform.localPosition.z));
			
					// スクロールさせる
					float fPos = (System.Math.Abs (posScroll.y - boundsMove.min.y) / boundsMove.size.y);
					this.scriptScrollBar.pos = fPos * (this.scriptScrollBar.total - this.scriptScrollBar.page);
				}
			}
		} else { // スクロールバーがない場合は普通に移動にしておく
			if ((Mathf.Abs (this.transform.lossyScale.x) > 0.0001f) && (Mathf.Abs (this.transform.lossyScale.y) > 0.0001f)) {
				if (this.isDragPosSet) {
					this.objectDrag.transform.localPosition = new Vector3 (this.dragPosSet.x, this.dragPosSet.y, this.objectDrag.transform.localPosition.z);
					this.isDragPosSet = false;
				}
				this.SetDragObjectPos (new Vector3 (this.objectDrag.transform.localPosition.x + (vect.x / this.transform.lossyScale.x), this.objectDrag.transform.localPosition.y + (vect.y / this.transform.lossyScale.y), this.objectDrag.transform.localPosition.z));
				this.UpdateScrollBarPosition ();
			}
		}
	}
	
	// スクロールバーの更新

	protected void UpdateScrollBarSize()
	{
		// Only vertical lists get a bar; the method also returns when no bar was created.
		if(this.objectScrollBar == null || !this.isVerticalAdd)return;
		
		this.scriptScrollBar.length = this.range.height;
		this.scriptScrollBar.total = this.boundsDrag.size.y;
		this.scriptScrollBar.page = this.range.height;

		// 変動分表示位置にスナップする
		float total = this.scriptScrollBar.total - this.scriptScrollBar.page;
		// When the content fits, meaning total is not above page, the drag root is left where it
		// is.
		if(total > 0.0f){
			// Example: pos 150 out of 300 gives 0.5, which places the drag root in the middle of
			// boundsMove in y.
			float fMove = this.scriptScrollBar.pos / (this.scriptScrollBar.total - this.scriptScrollBar.page);
			this.objectDrag.transform.localPosition = new Vector3( this.objectDrag.transform.localPosition.x, (fMove * this.boundsMove.size.y) + this.boundsMove.min.y, this.objectDrag.transform.localPosition.z );
		}
		
		// スクロールバー自体の座標をリストの位置にあわせる
		float fWidth = this.scriptScrollBar.width;
		// x places the bar just inside the right edge of range. Because length equals the range
		// height, y reduces to the range center scaled by lossyScale.y.
		this.objectScrollBar.transform.localPosition = new Vector3(this.range.xMax - fWidth * 0.5f,( this.range.center.y + (this.range.height * 0.5f) - (this.scriptScrollBar.length * 0.5f) ) * this.transform.lossyScale.y, 1);
	}

	protected void UpdateScrollBarPosition()
	{
		// スクロールバーの表示非表示を徐々に変更する処理
		if(this.objectScrollBar == null || !this.isVerticalAdd)return;
		
		if(this.isScrolling || Mathf.Abs(this.vectScroll.y) > 0.001f)
		{
			this.fScrollAlpha = GameMath.MoveValue(this.fScrollAlpha, 3, Time.deltaTime / 0.33f);
			if(this.fScrollAlpha >= 1.0f)this.fScrollAlpha = 3.0f;
		}
		else
		{
			this.fScrollAlpha = GameMath.MoveValue(this.fScrollAlpha, 0, Time.deltaTime / 0.5f);
		}
		this.fScrollAlpha = 1.0f;
		this.scriptScrollBar.alpha = Mathf.Clamp01(this.fScrollAlpha);
	}
	
	// スライド系

	public void OnSlideStart(MouseManager_EventParam p)
	{
		this.isScrolling = true;
	}
	
	public void OnSlideEnd(MouseManager_EventParam p)
	{
		this.isScrolling = false;
	}
	
	/// <summary>
	/// Does nothing while isEnableScroll is false. After taking the drag, it resets the device's
	/// move amount so the same movement is not counted twice.
	/// </summary>
	public void OnSliding(MouseManager_EventParam p)
	{
		if(this.isEnableScroll){
			if(isResetScroll){
				this.vectScroll = p.vectDrag;
				isResetScroll = false;
			}else{
				this.vectScroll += p.vectDrag;
			}
			p.device.ResetMove();
		}
	}
	
	/// <summary>
	/// Pressing on the list stops any inertial scroll before the base handling runs.
	/// </summary>
	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		this.StopScroll();
		base.OnMouseEvent_MouseDown(p);
	}

	/// <summary>
	/// Returns true when the xy speed was above 0.01; for example, (0.006, 0.008) has length 0.01
	/// and returns false. In every case the vector is zeroed, so the next slide starts fresh.
	/// </summary>
	public bool StopScroll()
	{
		bool isMoved = false;
		if(Mathf.Sqrt(vectScroll.x * vectScroll.x + vectScroll.y * vectScroll.y) > 0.01f){
			isMoved = true;
		}

		this.vectScroll = Vector3.zero;
		this.isResetScroll = true;
		return isMoved;
	}

	/// <summary>
	/// A drag or page click on this view's own bar, matched by name, stops inertia so that it does
	/// not fight the bar.
	/// </summary>
	public void OnDragging(string name){
		if(this.scriptScrollBar != null && this.scriptScrollBar.name == name){
			this.StopScroll();
		}
	}
	public void OnScrollPage(string name){
		if(this.scriptScrollBar != null && this.scriptScrollBar.name == name){
			this.StopScroll();
		}
	}

	/// <summary>
	/// Wheel up (fParam of 0 or more) scrolls by minus one item height and wheel down by plus one.
	/// The step goes straight to Scroll instead of into vectScroll, so it has no inertia, and it
	/// only works while the bar is showing.
	/// </summary>
	public void OnMouseWheel(MouseManager_EventParamDirect p){
		if(this.scriptScrollBar != null && this.scriptScrollBar.IsShowingScrollBar() && this.objectDrag != null){
			bool up = p.fParam >= 0;
		  	float sign = up ? -this.recentItemBound.height : this.recentItemBound.height;
			this.StopScroll();
			this.Scroll(new Vector3(0, sign, 0));
		}
	}
	
	// ---------------------------------------
	// 表示設定
	// ---------------------------------------

	public void UpdateListItem()
	{
		// スクロール或いはドラッグするサイズを設定

		this.boundsDrag = this.objectDrag.CalcBounds();
		// ドラッグサイズから移動可能サイズを調べる
		float fMinx = 0;
		float fMaxx = 0;
		float fMiny = 0;
		float fMaxy = 0;
		// On a free axis, the limits let the content slide until its far edge meets the collider's
		// edge, plus fSafeRange. Example in y: a collider height of 10 and content from -30 to 5
		// give a minimum of -0.16 and a maximum of 25.16.
		if(!this.isFixX){
			// 余裕判定@エッジフラグが立っているだけみたいなので敢えて再計算
			fMinx = this.boxCollider.size.x * 0.5f - (this.boundsDrag.max.x + KTUIScrollView.fSafeRange);		// ドラッグオブジェクトの幅
			fMaxx = -this.boxCollider.size.x * 0.5f - (this.boundsDrag.min.x - KTUIScrollView.fSafeRange);		// ドラッグオブジェクトの幅
			if(fMaxx < fMinx){fMinx = fMaxx;}
		}
		if(!this.isFixY){
			// 余裕判定@エッジフラグが立っているだけみたいなので敢えて再計算
			fMiny = this.boxCollider.size.y * 0.5f - (this.boundsDrag.max.y + KTUIScrollView.fSafeRange);	// ドラッグオブジェクトの高さ
			fMaxy = -this.boxCollider.size.y * 0.5f - (this.boundsDrag.min.y - KTUIScrollView.fSafeRange);	// ドラッグオブジェクトの高さ
			// Content shorter than the collider makes the maximum fall below the minimum; the
			// maximum is raised to the minimum, so the y range collapses to a single point.
			if(fMaxy < fMiny){fMaxy = fMiny;}
		}
		this.boundsMove = new Bounds();
		this.boundsMove.min = new Vector3(fMinx, fMiny, this.objectDrag.transform.localPosition.z);
		this.boundsMove.max = new Vector3(fMaxx, fMaxy, this.objectDrag.transform.localPosition.z);

		// Updateするフラグをクリア
		this.isUpdateListItem = false;
	}

	/// <summary>
	/// Fits the viewport camera to the collider's screen rectangle each frame. The lower-left
	/// corner is converted with Point2Screen, and the size is the collider size times world scale
	/// times the point-to-screen factors and the camera's pixel size.
	/// </summary>
	private void UpdateCameraViewport()
	{
		// カメラビューポートの更新
		Rect rectCameraPixel = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1), this.cameraViewport.targetTexture);
		Vector2 posLeftBottom = GameMath.Point2Screen(new Vector2(this.transform.position.x + ((this.boxCollider.center.x - this.boxCollider.size.x * 0.5f) * this.transform.lossyScale.x), this.transform.position.y + ((this.boxCollider.center.y - this.boxCollider.size.y * 0.5f) * this.transform.lossyScale.y)), this.cameraViewport);

		Rect rectViewportPixel = new Rect(posLeftBottom.x, posLeftBottom.y,
		                          (this.boxCollider.size.x * this.transform.lossyScale.x) * GameDefine.fPointX2ScreenX * rectCameraPixel.width,
		                          (this.boxCollider.size.y * this.transform.lossyScale.y) * GameDefine.fPointY2ScreenY * rectCameraPixel.height);

		this.cameraViewport.orthographicSize = CameraMain.Instance.GetOrthographicSize() * rectViewportPixel.height / CameraMain.GetCameraHeightRate(this.cameraViewport);
		this.cameraViewport.rect = rectViewportPixel;
		// isRender is copied every frame, so setting the public isRender shows or hides the list;
		// an empty rectangle below overrides it to false for that frame.
		this.objectViewport.GetComponent<CameraBase>().isRender = this.isRender;
		
		if(this.cameraParent != null){
			if(rectViewportPixel.xMin < this.cameraParent.rect.xMin){
				rectViewportPixel.xMin = this.cameraParent.rect.xMin;
				rectViewportPixel.xMax = rectViewportPixel.xMax - (this.cameraParent.rect.xMin - rectViewportPixel.xMin);
			}
			if(rectViewportPixel.yMin < this.cameraParent.rect.yMin){
				rectViewportPixel.yMin = this.cameraParent.rect.yMin;
				rectViewportPixel.yMax = rectViewportPixel.yMax - (this.cameraParent.rect.yMin - rectViewportPixel.yMin);
			}
			if(rectViewportPixel.xMax > this.cameraParent.rect.xMax){
				rectViewportPixel.xMax = this.cameraParent.rect.xMax;
				rectViewportPixel.xMin = rectViewportPixel.xMin + (rectViewportPixel.xMax - this.cameraParent.rect.xMax);
			}
			if(rectViewportPixel.yMax > this.cameraParent.rect.yMax){
				rectViewportPixel.yMax = this.cameraParent.rect.yMax;
				rectViewportPixel.yMin = rectViewportPixel.yMin + (rectViewportPixel.yMax - this.cameraParent.rect.yMax);
			}
		}
		
		// サイズが0の時にVector3に変換しようとするとエラーが出るのでガード
		if(rectViewportPixel.width <= 0.0f || rectViewportPixel.height <= 0.0f){
			this.objectViewport.GetComponent<CameraBase>().isRender = false;
		}
	}

	private Vector3 ClampDragObjectPos(Vector3 pos)
	{
		float fx = pos.x;
		float fy = pos.y;
		if(fx < this.boundsMove.min.x){fx = this.boundsMove.min.x;}
		if(fx > this.boundsMove.max.x){fx = this.boundsMove.max.x;}
		if(fy < this.boundsMove.min.y){fy = this.boundsMove.min.y;}
		if(fy > this.boundsMove.max.y){fy = this.boundsMove.max.y;}
		return new Vector3(fx, fy, pos.z);
	}

	/// <summary>
	/// Every direct move in Scroll's no-bar branch goes through this clamp.
	/// </summary>
	private void SetDragObjectPos(Vector3 pos)
	{
		this.objectDrag.transform.localPosition = this.ClampDragObjectPos(pos);
	}

	/// <summary>
	/// Targets the negated item position so the item lands at the viewport object's origin. The
	/// move happens in the next Scroll and is clamped there, so items near an edge may not end up
	/// centered; for example, an item at y = -40 targets a drag y of 40.
	/// </summary>
	public void SetCenterItem(GameObject objItem){
		// 一フレーム後に中心にアイテムを描画するように
		this.isDragPosSet = true;
		this.dragPosSet = new Vector3(-objItem.transform.localPosition.x, -objItem.transform.localPosition.y, this.objectDrag.transform.localPosition.z);
	}

	/// <summary>
	/// Destroys the drag root itself, not only its children, after storing its position as a
	/// pending set; it also stops scrolling and moves the bar's pos to 0.
	/// </summary>
	public void DeleteAllItems()
	{
		// 全てのアイテムを削除

		this.vectScroll = Vector3.zero;
		if(this.objectDrag != null)
		{
			this.isDragPosSet = true;
			this.dragPosSet = this.objectDrag.transform.localPosition;
			GameObject.Destroy(this.objectDrag);
		}

		// スクロールバーの更新
		if(this.scriptScrollBar != null){this.scriptScrollBar.pos = 0;}
	}

	/// <summary>
	/// The size is the range object's world scale plus the offset, divided by the drag root's world
	/// scale. For example, range scale (4, 3), no offset, drag scale 1 and position (0, 0) give
	/// Rect(-2, -1.5, 4, 3).
	/// </summary>
	public void UpdateRange()
	{
		// 枠を更新

		if(objectRange != null){
			float fRangeX = (objectRange.transform.lossyScale.x + this.viewportOffsetSize.x) / this.objectDrag.transform.lossyScale.x;
			float fRangeY = (objectRange.transform.lossyScale.y + this.viewportOffsetSize.y) / this.objectDrag.transform.lossyScale.y;
			this.range = new Rect(this.objectRange.transform.localPosition.x - (fRangeX * 0.5f) + this.viewportOffsetPos.x, this.objectRange.transform.localPosition.y - (fRangeY * 0.5f) + this.viewportOffsetPos.y, fRangeX, fRangeY);
		}
	}

	/// <summary>
	/// Swaps a KTUIButton on objItem for a KTUIListButton that carries its process type, its flash
	/// setting and the given receiver; objects without a KTUIButton are left unchanged.
	/// </summary>
	public static void ReplaceButtonWithListButton(GameObject objItem, GameObject messageReciever = null)
	{
		// ボタンをリストボタンに置き換え

		KTUIButton scriptOld = objItem.GetComponent<KTUIButton>();
		if(scriptOld)
		{
			KTUIListButton scriptListButton = objItem.AddComponent<KTUIListButton>();
			scriptListButton.messageReciever = messageReciever;
			scriptListButton.mouseProcessType = scriptOld.mouseProcessType;
			scriptListButton.isFlashOnPush = scriptOld.isFlashOnPush;
			GameObject.Destroy(scriptOld);
		}
	}
}
