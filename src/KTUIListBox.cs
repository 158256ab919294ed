/*
 * Runs a scrolling list box: a child viewport camera renders a ListParent object holding the
 * items, and the list scrolls by moving ListParent within the limits held in boundsMove. The
 * visible area comes from the objectRange placeholder, which is read at awake and start, turned
 * into a MouseCollider and range, and then destroyed. AddListItem places items in rows or columns
 * and flags UpdateListItem, which recomputes the item bounds and scroll limits. Each frame
 * OnUpdate refits the viewport camera, runs any pending bound and visibility work, and applies the
 * decaying drag velocity in vectScroll through Scroll. It then syncs the scroll bar, whose pos
 * also sets ListParent's y while the bar is shown.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>  
/// リストボックス  
/// </summary>  

public class KTUIListBox : ExMonoBehaviour
{
	/// <summary>
	/// NotChange is replaced at awake by objectRange's layer. The viewport object, ListParent and
	/// every added item are put on this layer.
	/// </summary>
	public LayerID viewportLayerID = LayerID.NotChange;
	/// <summary>
	/// True makes the list vertical (isVerticalAdd): items stack downward in rows of nLineItems,
	/// the clamp keeps x at 0, and the scroll bar is sized and placed.
	/// </summary>
	public bool isFixX = true;
	/// <summary>
	/// When true, UpdateListItem leaves boundsMove's y limits at 0..0, so ListParent cannot move
	/// vertically.
	/// </summary>
	public bool isFixY = false;
	/// <summary>
	/// Items per row for a vertical list or per column for a horizontal one. It is also the
	/// numerator of itemScaleOverride.
	/// </summary>
	public int lineItems = 1;

	/// <summary>直接数値指定したい時用</summary>
	[HideInInspector]
	public int lineItemsOverride = 0;

	/// <summary>
	/// This gates OnSliding only; the mouse wheel, ScrollToTop and ScrollToEnd still move the list.
	/// </summary>
	public bool isEnableScroll = true;
	/// <summary>
	/// Read once in OnStart. When false, no scroll bar is created and both scroll-bar update
	/// methods return early.
	/// </summary>
	public bool isShowScroll = true;
	/// <summary>
	/// Placeholder whose local position and scale define the visible area. OnStart reads it into
	/// range and the collider, then destroys it and sets it to null.
	/// </summary>
	public GameObject objectRange;
	public float itemSpace = 0.08f;
	/// <summary>
	/// Set by AddListItem and CreateObjectDrag. OnUpdate then calls UpdateListItem, which clears
	/// it, so several items added in one frame cost one recompute.
	/// </summary>
	public bool isUpdateListItem = true;
	/// <summary>アイテム位置を列毎に揃えるかどうか</summary>
	public bool fixLineSpace = false;
	
	GameObject objectScrollBar = null;
	KTUIScrollBar scriptScrollBar = null;
	/// <summary>
	/// Scroll velocity applied every frame in world units. Scroll divides it by lossyScale to get
	/// ListParent-local units, and OnUpdate decays it.
	/// </summary>
	Vector3 vectScroll = Vector3.zero;

	int nItems = 0;
	/// <summary>
	/// When true, the next OnSliding replaces vectScroll instead of adding to it. OnUpdate sets it
	/// again every frame.
	/// </summary>
	bool isResetScroll = true;
	/// <summary>
	/// Pending absolute ListParent position, applied by the next Scroll while isDragPosSet is true.
	/// </summary>
	Vector3 dragPosSet = Vector3.zero;

	/// <summary>
	/// Example: lineItems 2 with lineItemsOverride 0 gives 2, while an override of 4 gives 4.
	/// </summary>
	public int nLineItems { get {return (lineItemsOverride == 0)? lineItems : lineItemsOverride;} }

	/// <summary>スクロール可能な最小・最大値</summary>
	Rect range;
	
	/// <summary>
	/// The viewport camera is given a depth one higher than this camera, and its screen rect is
	/// clipped against this camera's rect for the render check.
	/// </summary>
	Camera cameraParent = null;
	
	/// <summary>ListParentオブジェクト</summary>
	GameObject objectDrag;	
	/// <summary>ビューポートオブジェクト</summary>
	public GameObject objectViewport;
	
	/// <summary>すべてのオブジェクトを含んだBounds</summary>
	Bounds boundsItems;
	float rowBaseY = 0f;	//現在の行の配置基準

	/// <summary>
	/// Added to objectRange's local position when building range and the collider center.
	/// </summary>
	[HideInInspector]
	public Vector2 viewportOffsetPos = Vector2.zero;
	
	/// <summary>
	/// Added to objectRange's scale when building range and the collider size.
	/// </summary>
	[HideInInspector]
	public Vector2 viewportOffsetSize = Vector2.zero;
	
	/// <summary>
	/// UpdateCameraViewport copies this to the viewport camera every frame, except that a clipped
	/// rect with no area forces false.
	/// </summary>
	[HideInInspector]
	public bool isRender = true;
	
	/// <summary>
	/// Allowed local positions of ListParent, built by UpdateListItem. A locked axis gets 0..0, and
	/// ClampDragObjectPos keeps ListParent inside these limits.
	/// </summary>
	Bounds boundsMove;

	/// <summary>
	/// Example: at the top limit, the first item's top edge sits 0.16 below the box's top edge.
	/// </summary>
	const float fSafeRange = 0.16f;	//位置の丸め誤差で謎の空欄が生じるので安全度を
	
	/// <summary>
	/// Created in OnStart from objectRange. Its center and size also drive the viewport camera
	/// rect, the scroll limits and the visible rect, so those methods need it to exist.
	/// </summary>
	MouseCollider boxCollider = null;
	
	Camera cameraViewport = null;
	
	KTUIListBoxViewport cameraListBoxViewport;
	
	/// <summary>
	/// The scroll bar's objBar and objBase. They are kept so OnDestroyCalled can unregister them
	/// and AddListItem can register new items.
	/// </summary>
	GameObject objectScrollBar_Bar;
	GameObject objectScrollBar_Base;
	
	/// <summary>占める比</summary>
	public float itemScaleOverride {get {return (float)lineItems / (float)nLineItems;} }

	/// <summary>ビューポートRectからはみ出さないようにするかどうか</summary>
	public bool isUseVisibleRect { get; set; }
	/// <summary>Visibleチェックが必要かどうか</summary>
	public bool isNeedVisibleRectCheck { get; set; }
	/// <summary>リストが更新されたかどうか</summary>
	public bool isNeedVisibleRectUpdate { get; set; }

	/// <summary>隠れてたらUpdate処理を行わない</summary>
	public bool isRenderBoundedItemOnly = false;


	/// <summary>
	/// Same value as isFixX. The layout code and both scroll-bar methods read it under this name.
	/// </summary>
	public bool isVerticalAdd {get {return isFixX?true:false; } }

	/// <summary>
	/// True between OnSlideStart and OnSlideEnd; only UpdateScrollBarPosition reads it.
	/// </summary>
	bool isScrolling = false;
	float fScrollAlpha = 0.0f;
	
	public bool IsScrolling { get { return isScrolling; } }
	
	/// <summary>
	/// Builds the viewport camera and the first ListParent before any item can be added, because
	/// OnStart and AddListItem both rely on them.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
	
		cameraParent = gameObject.GetCamera();

		if(viewportLayerID == LayerID.NotChange){
			viewportLayerID = (LayerID)objectRange.layer;
		}
		
		objectViewport = new GameObject("ViewPort");
		objectViewport.layer = (int)viewportLayerID;
		objectViewport.transform.parent = transform;
		objectViewport.transform.localPosition = Vector3.zero;
		objectViewport.transform.localRotation = Quaternion.identity;
		objectViewport.transform.localScale = Vector3.one;
		// The viewport camera draws one depth above the parent camera and renders into the same
		// target texture as the KTUIRoot camera.
		cameraListBoxViewport = objectViewport.AddCameraComponent<KTUIListBoxViewport>(
			(LayerID)objectViewport.layer, cameraParent.depth + 1.0f, false);
		cameraViewport = objectViewport.GetComponent<Camera>();
		cameraViewport.targetTexture = KTUIRoot.Instance.GetComponent<Camera>().targetTexture;

		// objectRange still exists at this point, so the UpdateRange call inside CreateObjectDrag
		// can fill range.
		CreateObjectDrag();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		// UpdateRange must run before objectRange is destroyed below. Later calls find it null and
		// leave range unchanged.
		UpdateRange();
		
		boxCollider = gameObject.AddComponent<MouseCollider>();
		boxCollider.center = new Vector2(
			objectRange.transform.localPosition.x + viewportOffsetPos.x,
			objectRange.transform.localPosition.y + viewportOffsetPos.y);
		boxCollider.size = new Vector2(
			objectRange.transform.localScale.x + viewportOffsetSize.x,
			objectRange.transform.localScale.y + viewportOffsetSize.y);

		Destroy(objectRange);
		objectRange = null;
		
		// UpdateListItem reads boxCollider, so it has to come after the collider is added.
		UpdateListItem();
		if(isShowScroll){
			objectScrollBar = Instantiate(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.ScrollBar)) as GameObject;
			objectScrollBar.transform.parent = transform;
			objectScrollBar.transform.localScale = Vector3.one;
			
			objectScrollBar.SetLayerChildAll(gameObject);
			
			scriptScrollBar = objectScrollBar.GetComponent<KTUIScrollBar>();
			UpdateScrollBarSize();
			UpdateScrollBarPosition();

			if(scriptScrollBar != null)
			{
				scriptScrollBar.SetMouseMessageReceiver(gameObject);
			}
			
			//スクロールバーが表示されている場合はスクロールバーのアクションでスクロール量を変更する
			objectScrollBar_Bar = scriptScrollBar.objBar;	//スクロールバー登録用バー
			objectScrollBar_Base = scriptScrollBar.objBase;	//スクロールバー登録用バー
			// Both bar parts are registered as scroll bars. This object, ListParent and
			// ListParent's current children are registered as the items they scroll; AddListItem
			// registers later items with the bar part only.
			KTUIScrollBar.RegisterScrollBar(objectScrollBar_Bar);
			KTUIScrollBar.RegisterScrollBar(objectScrollBar_Base);
			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar,gameObject);
			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base,gameObject);
			if(objectDrag != null){
				KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar, objectDrag);
				KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base, objectDrag);
				foreach(Transform t in objectDrag.transform)
				{
					KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar, t.gameObject);
					KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base, t.gameObject);
				}
			}
		}
		
		UpdateCameraViewport();
		
		cameraListBoxViewport.isRender = false;	//最初に1度描画
		// Moves ListParent's subtree onto the viewport's layer, which is the same layer that
		// ChangeViewportLayerID sets as the camera's culling mask.
		objectDrag.SetLayerChildAll(objectViewport);
		
		vectScroll = Vector3.zero;
	}
	
	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
		// If no scroll bar was created, both fields are still null here.
		KTUIScrollBar.UnregisterScrollBar(objectScrollBar_Bar);
		KTUIScrollBar.UnregisterScrollBar(objectScrollBar_Base);
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
			
		// Order matters here. The camera rect and visibleRect are refreshed before the item
		// bounds, and visibility is resolved after them. Scroll runs before UpdateScrollBarSize,
		// so a pos set by Scroll moves ListParent in the same frame.
		UpdateCameraViewport();
		if(isUseVisibleRect){
			UpdateVisibleRect();
		}
		if(isUpdateListItem){
			UpdateListItem();
		}
		if(isNeedVisibleRectCheck){
			CheckVisibleRectItems();
		}
		if(isNeedVisibleRectUpdate){
			UpdateVisibleRectItems();
		}

		Scroll(vectScroll);
		
		UpdateScrollBarSize();
		
		// Velocity falls to a tenth per second whatever the frame rate. At 60 fps, each frame
		// multiplies it by 0.1^(1/60) ≈ 0.962.
		vectScroll *= Mathf.Pow(0.1f,Time.deltaTime);
		isResetScroll = true;
	}

	/// <summary>
	/// Example: layer 9 gives a culling mask of 1 &lt;&lt; 9 = 512, so the viewport camera sees
	/// only that layer. ListParent and its items are moved onto it as well.
	/// </summary>
	public void ChangeViewportLayerID(LayerID nID)
	{
		viewportLayerID = nID;
		objectViewport.layer = (int)nID;
		cameraViewport.cullingMask = 1 << (int)nID;
		objectDrag.SetLayerChildAll(objectViewport);
	}
	
	/// <summary>objectDragを指定量スクロールさせる</summary>
	protected void Scroll(Vector3 vect)
	{
		// A position queued by SetCenterItem or DeleteAllItems first brings the bar's size and
		// limits up to date.
		if(isDragPosSet)
		{
			UpdateScrollBarSize();
			if(scriptScrollBar != null)
			{
				scriptScrollBar.UpdateBar();
			}
		}
		
	    // While the bar is visible, ListParent is not moved here. Scroll only sets the bar's pos,
	    // and UpdateScrollBarSize turns that pos back into ListParent's y. Without a visible bar,
	    // ListParent is moved and clamped directly.
	    if (scriptScrollBar != null && scriptScrollBar.IsShowingScrollBar())
	    {
	        if (Mathf.Abs(transform.lossyScale.x) > 0.0001f && Mathf.Abs(transform.lossyScale.y) > 0.0001f)	//拡大値が0.0のときはゼロなので処理しない
	        {
				bool isRenderCheck = false;
				if(isDragPosSet){
					// The queued position is written first. isRenderCheck then forces the pos
					// recompute even at zero velocity, so the jump also goes through the clamp.
					objectDrag.transform.localPosition = new Vector3(dragPosSet.x,dragPosSet.y,objectDrag.transform.localPosition.z);
					isDragPosSet = false;
					isRenderCheck = true;
				}
	            if (vect != Vector3.zero || isRenderCheck)
	            {
	                //値そのものを入れると、何かがおかしくなる記録。
	                float dy = objectDrag.transform.localPosition.y + vect.y / transform.lossyScale.y;
					Vector3 posClamp = ClampDragObjectPos(new Vector3(objectDrag.transform.localPosition.x,dy,objectDrag.transform.localPosition.z));
					// Example: boundsMove y 1.84..8.16 (size 6.32) and a clamped y of 5 give fpos
					// 0.5. With total 10 and page 4 the pos is 3, and UpdateScrollBarSize maps 3/6
					// back to 0.5*6.32+1.84 = 5.
					float fpos = Mathf.Abs(posClamp.y - boundsMove.min.y) / boundsMove.size.y;
					scriptScrollBar.pos = fpos * (scriptScrollBar.total - scriptScrollBar.page);
	            }
	        }
			
			//範囲内に収まってるアイテムだけActive,その他のアイテムはNonActiveにする。
			if(isRenderBoundedItemOnly && objectDrag != null)
			{
				// a and b are the ListParent-local y span now in view: range's height centered on
				// the negated ListParent y. Only each child's pivot y is tested, so an item whose
				// pivot is outside the span is hidden even if part of it shows.
				float a = -objectDrag.transform.localPosition.y - range.height/2;
				float b = -objectDrag.transform.localPosition.y + range.height/2;
				foreach(Transform t in objectDrag.GetComponentInChildren<Transform>())
				{
					if(t.localPosition.y >= a && t.localPosition.y <= b)
					{
						t.gameObject.SetActive(true);
					}
					else
					{
						t.gameObject.SetActive(false);
					}
				}
			}
	    }
	    else
	    {
			if(Mathf.Abs(transform.lossyScale.x) > 0.0001f && Mathf.Abs(transform.lossyScale.y) > 0.0001f)	//拡大値が0.0のときはゼロなので処理しない
			{
				if(isDragPosSet){
					objectDrag.transform.localPosition = new Vector3(dragPosSet.x,dragPosSet.y,objectDrag.transform.localPosition.z);
					isDragPosSet = false;
				}

		        // Both axes move here; the clamp keeps a locked axis at 0.
		        SetDragObjectPos(
					new Vector3(
						objectDrag.transform.localPosition.x + vect.x / transform.lossyScale.x,
						objectDrag.transform.localPosition.y + vect.y / transform.lossyScale.y,
						objectDrag.transform.localPosition.z
					)
				);
				
				UpdateScrollBarPosition();
	        }
		}
	}

	/// <summary>スクロールバーのサイズを更新する</summary>
	protected void UpdateScrollBarSize()
	{
		// Only vertical lists with a scroll bar take part; horizontal lists skip both scroll-bar
		// methods.
		if(objectScrollBar == null || !isVerticalAdd)
		{
			return;
		}

		scriptScrollBar.length = range.height;//オブジェクトが1つのときに全体をくまなく覆えないので立ち位置(range.y)ではなく高さ全体に。

		// total is the height of all items and page is the visible height, so pos runs from 0 to
		// total − page.
		scriptScrollBar.total = boundsItems.size.y;
		scriptScrollBar.page = range.height;

		// When the items fit (total ≤ page), ListParent stays where it is. Otherwise the bar's pos
		// sets its y as the same fraction of boundsMove's height.
		if((scriptScrollBar.total - scriptScrollBar.page) > 0){
			float fpos = scriptScrollBar.pos / (scriptScrollBar.total - scriptScrollBar.page);
			objectDrag.transform.localPosition = new Vector3(
				objectDrag.transform.localPosition.x,
				fpos * boundsMove.size.y + boundsMove.min.y,
				objectDrag.transform.localPosition.z);
		}
		
		float fwidth = scriptScrollBar.width;
		// The bar hugs range's right edge. Because length equals range.height, y reduces to
		// range.center.y times lossyScale.y. Example: center 0.2 and height 3 give 0.2 + 1.5 − 1.5
		// = 0.2.
		objectScrollBar.transform.localPosition = new Vector3(
			range.xMax - fwidth * 0.5f,
			(range.center.y + range.height*0.5f - scriptScrollBar.length * 0.5f)*gameObject.transform.lossyScale.y,
			1);
	}

	/// <summary>
	/// Only the bar's alpha is set here; the bar's position is set in UpdateScrollBarSize.
	/// </summary>
	protected void UpdateScrollBarPosition()
	{
		if(objectScrollBar == null || !isVerticalAdd)
		{
			return;
		}

		if(isScrolling || Mathf.Abs(vectScroll.y) > 0.001f){
			fScrollAlpha = GameMath.MoveValue(fScrollAlpha,3,Time.deltaTime / 0.33f);	// 1 ~ 3 の間を1回振動
			if(fScrollAlpha >= 1){
				fScrollAlpha = 3;
			}
		}else{
			fScrollAlpha = GameMath.MoveValue(fScrollAlpha,0,Time.deltaTime / 0.50f);
		}
		fScrollAlpha =1;//さっきの式だとたまに0だったりして激しく見える。
		scriptScrollBar.alpha = Mathf.Clamp01(fScrollAlpha);
	}
     /// <summary>
     /// 上までスクロールさせる
     /// </summary>
    public void ScrollToTop()
    {
        // Pushes a large velocity instead of jumping. For example, 5 items give −50 on y, which
        // the per-frame clamp stops at the top limit while OnUpdate decays it. With no items the
        // velocity is zero and nothing moves.
        if (isFixX)
            vectScroll.y = nItems * -10;
        else
            vectScroll.x = nItems * 10;
    }

    /// <summary>
    /// 下までスクロールさせる
    /// </summary>
    public void ScrollToEnd()
    {
        // The opposite sign of ScrollToTop, which drives ListParent to the far limit where the
        // last items show.
        if (isFixX)
            vectScroll.y = nItems * 10;
        else
            vectScroll.x = nItems * -10;
    }

	
	public void OnSlideStart(MouseManager_EventParam p)
	{
		isScrolling = true;
	}
	public void OnSlideEnd(MouseManager_EventParam p)
	{
		isScrolling = false;
	}
	public void OnSliding(MouseManager_EventParam p)
	{
		// Deltas from all OnSliding calls within one frame are summed. The first call after
		// OnUpdate replaces any leftover coasting velocity, so on release the last frame's drag
		// becomes the momentum.
		if(isEnableScroll){
			if(isResetScroll)
			{
				vectScroll = p.vectDrag;
				isResetScroll = false;
			}
			else
			{
				vectScroll += p.vectDrag;
			}
			p.device.ResetMove();
		}
	}
	
	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		// Any press stops coasting before the base handler runs.
		StopScroll();
		base.OnMouseEvent_MouseDown(p);
	}
	
	/// <summary>スクロール停止中ならfalseを返す</summary>
	public bool StopScroll()
	{
		bool isScrolled = false;
		// Example: a velocity of (0.006, 0.008) has length 0.01, which is not above the threshold,
		// so it counts as stopped and false is returned. z is ignored.
		if(Mathf.Sqrt(vectScroll.x*vectScroll.x + vectScroll.y*vectScroll.y) > 0.01f){
			isScrolled = true;
		}
		
		vectScroll = Vector3.zero;
		isResetScroll = true;
		return isScrolled;
	}
	
	public void OnDragging(string name)
	{
		// Only messages naming this list's own bar stop the coasting, so leftover velocity does
		// not move the list during a bar drag.
		if(scriptScrollBar != null && scriptScrollBar.name == name)
		{
			StopScroll();
		}
	}
	public void OnScrollPage(string name)
	{
		if(scriptScrollBar != null && scriptScrollBar.name == name)
		{
			StopScroll();
		}
	}
	
	public void OnMouseWheel(MouseManager_EventParamDirect p){
		if(scriptScrollBar != null && scriptScrollBar.IsShowingScrollBar() && objectDrag != null){
			// A zero fParam counts as down. Each notch moves by the height of the most recently
			// added item, applied at once through Scroll on top of the per-frame call.
			bool isDown = (p.fParam >= 0);	//VistaとWinXPとかで実装数値が違うらしいから
			float fAdd = (isDown)? -recentItemBound.height : recentItemBound.height;
			StopScroll();
			this.Scroll(new Vector3(0,fAdd,0));
		}
	}
	
	/// <summary>
	/// Bound of the most recently added item, with scale applied. It is the wheel step and is also
	/// used as every item's size in CheckVisibleRectItems.
	/// </summary>
	Rect recentItemBound;	//マウスホイールスクロール量の調整用
	
	public void AddSpace(float fSpace)
	{
		// Creates an item with no visuals that carries a KTUIBoundObject with a square bound of
		// side fSpace, and places it through AddListItem like any other item.
		GameObject objSpace = new GameObject("Space");
		KTUIBoundObject boundObj = objSpace.AddComponent<KTUIBoundObject>();
		boundObj.bound = new Rect(0,0,fSpace,fSpace);
		AddListItem(objSpace);
	}

	public void AddListItem(GameObject obj)
	{
		// Example: lineItems 1 with an override of 3 scales the item to one third, so three fit
		// where one was laid out.
		obj.transform.localScale = new Vector3(
			obj.transform.localScale.x * itemScaleOverride,
			obj.transform.localScale.y * itemScaleOverride,
			obj.transform.localScale.z);
		Rect r = obj.GetBound(true);	//scaleで見た目の大きさが変わるので、scale適用した矩形が欲しい
		
		float x,y;
		float z = -1;

		if(isVerticalAdd)
		{
			// nLine is the item's slot within its line. Example: with 3 per row, the fifth item
			// (nItems 4) gets nLine 1.
			int nLine = nItems % nLineItems;

			if(fixLineSpace)
			{
				// Example: range width 6, item width 1.5, 3 per row and space 0.08 give a row 4.66
				// wide and baseX 0.67. The first item's center lands at 0.67 − 3 + 0.75 = −1.58.
				float baseX = (range.width - (r.width*nLineItems + itemSpace * (nLineItems-1)))*0.5f;
				x = baseX - range.width*0.5f + nLine * (r.width + itemSpace) + r.width*0.5f;
			}
			else
			{
				// Splits the width minus 0.24 into equal slots and centers the item in its slot.
				// Example: width 6 and 3 per row give x −1.92, 0 and 1.92.
				x = (range.width - 0.24f)*(((float)nLine+0.5f)/(float)nLineItems - 0.5f);
			}
			// Stacks under the lowest existing item. The base is taken from boundsItems when a line
			// starts, so every item of one line gets the same y.
			if(nLine == 0) rowBaseY = boundsItems.min.y;
			// y + r.yMax lands itemSpace below rowBaseY. Example: rowBaseY −2, r.yMax 0.5 and
			// space 0.08 give y −2.58.
			y = rowBaseY - (r.yMax + itemSpace);
		}
		else
		{
			int nLine = nItems % nLineItems;
			
			if(fixLineSpace)
			{
				float baseY = (range.height - (r.height*nLineItems + itemSpace * (nLineItems-1)))*0.5f;
				y = -baseY + range.height*0.5f - nLine * (r.height + itemSpace) - r.height*0.5f;
			}
			else
			{
				// Example: range height 4 with 2 per column gives y 1 and −1.
				y = range.height*(((float)nLine+0.5f)/(float)nLineItems - 0.5f);
			}
			// The item's left edge (x + r.xMin) lands itemSpace to the right of the current right
			// edge of all items.
			x = boundsItems.max.x + (-r.xMin + itemSpace);
		}

		// The collider's center is read before reparenting and written back after the layer
		// change, so it keeps its previous value.
		MouseCollider c = obj.GetCollider();	//もしあればこのオブジェクト用
		Vector2 vectCenter = (c == null)?Vector2.zero : new Vector2(c.center.x,c.center.y);
		
		// Assigning transform.parent keeps the world scale by changing localScale, so the scaled
		// local size is restored right after.
		Vector3 vectOldScale = obj.transform.localScale;
		obj.transform.parent = objectDrag.transform;
		obj.transform.localScale = vectOldScale;
		obj.transform.localPosition = new Vector3(x,y,z);
		obj.SetLayerChildAll(objectViewport);
		
		if(c != null)
		{
			c.center = vectCenter;
		}
		
		KTUIListButton listbutton = obj.GetComponent<KTUIListButton>();
		if(listbutton != null)
		{
			listbutton.listUI = gameObject;
		}

		nItems++;
		// boundsItems is refreshed only when a line fills, so the next line starts below or beside
		// every item added so far.
		if(nItems % nLineItems == 0)
		{
			boundsItems = objectDrag.CalcBounds();
		}
		
		isUpdateListItem = true;
		recentItemBound = r;
		if(objectScrollBar_Bar!=null) KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar,obj);
		
		if(isUseVisibleRect){
			if(showItemList == null){
				showItemList = new List<ShowItemListItems>();
			}
			// The center is stored in ListParent-local space at add time. Its index in
			// showItemList is what CheckVisibleRectItems records.
			showItemList.Add(new ShowItemListItems(x,y,obj.GetCollider()));
		}
	}
	
	/// <summary>スクロール範囲を更新。新規アイテム追加後はこのメソッドを呼ぶ</summary>
	public void UpdateListItem()
	{
		boundsItems = objectDrag.CalcBounds();
		
		float minX=0,maxX=0,minY=0,maxY=0;
		
		if(!isFixX)
		{
			// For each free axis, the limits keep the items' near edge fSafeRange inside the box
			// at one end and the far edge at the other. Example on y, with box height 4 and items
			// from y 0 down to −10: minY = 2 − 0.16 = 1.84 and maxY = −2 + 10.16 = 8.16.
			minX = boxCollider.size.x*0.5f - (boundsItems.max.x + fSafeRange);
			maxX = -boxCollider.size.x*0.5f - (boundsItems.min.x - fSafeRange);
			// Items narrower than the box give maxX < minX. minX then takes maxX, which pins their
			// left edge fSafeRange inside the box's left side.
			if(maxX < minX)
			{
				minX = maxX;
			}
		}
		if(!isFixY)
		{
			minY = boxCollider.size.y*0.5f - (boundsItems.max.y + fSafeRange);
			maxY = -boxCollider.size.y*0.5f - (boundsItems.min.y - fSafeRange);
			// Items shorter than the box are pinned at minY instead, with their top fSafeRange
			// below the box's top.
			if(maxY < minY)
			{
				maxY = minY;
			}
		}
		
		boundsMove = new Bounds();
		boundsMove.min = new Vector3(minX, minY, objectDrag.transform.localPosition.z);
		boundsMove.max = new Vector3(maxX, maxY, objectDrag.transform.localPosition.z);

		// New bounds can change which items are visible, so they are rechecked in the same
		// OnUpdate pass.
		isNeedVisibleRectCheck = true;
		isUpdateListItem = false;
	}
	
	/// <summary>
	/// Fits the viewport camera's screen rect over the collider box every frame.
	/// </summary>
	void UpdateCameraViewport()
	{
		//targetsがRenderToTexureだった時のためにRectを内部的スケールに変換
		Rect rectVP = CameraMain.GetCameraRect(new Rect(0f,0f,1f,1f),cameraViewport.targetTexture);
		
		// The box's lower-left corner goes from world to screen coordinates, and its size is
		// scaled by the point-to-screen factors and the target's rect.
		Vector2 screen = GameMath.Point2Screen(
			new Vector2(
				transform.position.x + (boxCollider.center.x - boxCollider.size.x*0.5f)*transform.lossyScale.x,
				transform.position.y + (boxCollider.center.y - boxCollider.size.y*0.5f)*transform.lossyScale.y),
			cameraViewport);

		Rect rect = new Rect(
			screen.x,
			screen.y,
			boxCollider.size.x*transform.lossyScale.x*GameDefine.fPointX2ScreenX*rectVP.width,
			boxCollider.size.y*transform.lossyScale.y*GameDefine.fPointY2ScreenY*rectVP.height);
		
		
		// The orthographic size scales with the rect's height relative to the main camera, so the
		// list is drawn at the main camera's scale.
		cameraViewport.orthographicSize = (CameraMain.Instance.GetOrthographicSize() * rect.height) / CameraMain.GetCameraHeightRate(cameraViewport);
		cameraViewport.rect = rect;
		objectViewport.GetComponent<CameraBase>().isRender = isRender;
		
		// The clipping below changes only the local copy, because the camera already holds the
		// unclipped rect. It decides only whether rendering is switched off.
		if(cameraParent != null)
		{
			if(rect.xMin < cameraParent.rect.xMin)
			{
				rect.xMin = cameraParent.rect.xMin;
				rect.xMax = rect.xMax - (cameraParent.rect.xMin - rect.xMin);
			}
			if(rect.yMin < cameraParent.rect.yMin)
			{
				rect.yMin = cameraParent.rect.yMin;
				rect.yMax = rect.yMax - (cameraParent.rect.yMin - rect.yMin);
			}
			if(rect.xMax > cameraParent.rect.xMax)
			{
				rect.xMax = cameraParent.rect.xMax;
				rect.xMin = rect.xMin + (rect.xMax - cameraParent.rect.xMax);
			}
			if(rect.yMax > cameraParent.rect.yMax)
			{
				rect.yMax = cameraParent.rect.yMax;
				rect.yMin = rect.yMin + (rect.yMax - cameraParent.rect.yMax);
			}
		}
		if(rect.width <= 0 || rect.height <= 0){
			objectViewport.GetComponent<CameraBase>().isRender = false;
		}
	}
		
	/// <summary>ClampしたPosAddを返す</summary>
	Vector3 ClampDragObjectPos(Vector3 pos)
	{
		// Each axis is clamped separately. The max test comes last, so it would win if min ever
		// exceeded max.
		float x = pos.x;
		float y = pos.y;
		
		if(x < boundsMove.min.x)
		{
			x = boundsMove.min.x;
		}
		if(x > boundsMove.max.x)
		{
			x = boundsMove.max.x;
		}
		if(y < boundsMove.min.y)
		{
			y = boundsMove.min.y;
		}
		if(y > boundsMove.max.y)
		{
			y = boundsMove.max.y;//Bottom合わせ
		}
		
		return new Vector3(x,y,pos.z);
	}
	
	void SetDragObjectPos(Vector3 pos)
	{
		objectDrag.transform.localPosition = ClampDragObjectPos(pos);
	}
	
	public void SetCenterItem(GameObject objItem){
		// Records a target instead of moving now. The next Scroll sets ListParent to the item's
		// negated local position, putting the item's pivot at the viewport origin, and then clamps
		// it.
		isDragPosSet = true;
		dragPosSet = new Vector3(-objItem.transform.localPosition.x,-objItem.transform.localPosition.y,objectDrag.transform.localPosition.z);
	}
	
	bool isDragPosSet = false;
	
	public void DeleteAllItems()
	{
		vectScroll = Vector3.zero;

		// The old local position is queued so the new, empty ListParent starts at the same scroll
		// position.
		if(objectDrag != null){
			isDragPosSet = true;
			dragPosSet = objectDrag.transform.localPosition;
		}

		// Destroy takes effect at the end of the frame, so cameras and renderers under the old
		// ListParent are switched off first to hide it at once.
		objectDrag.EnableCameraAll(false);
		objectDrag.EnableRendererChildAll(false);
		Destroy(objectDrag);
		
		CreateObjectDrag();
		
		// Resetting nItems restarts slot indexing at 0 for the next AddListItem.
		nItems = 0;
		if(scriptScrollBar != null)
		{
			scriptScrollBar.pos = 0;
		}
	}
	
	void CreateObjectDrag()
	{
		objectDrag = new GameObject("ListParent");
		objectDrag.layer = (int)viewportLayerID;
		objectDrag.transform.parent = objectViewport.transform;
		// Each new ListParent starts at local (0, 0, 100) under the viewport. isUpdateListItem
		// schedules the bound recompute for the next OnUpdate.
		objectDrag.transform.localPosition = new Vector3(0,0,100);
		objectDrag.transform.localRotation = Quaternion.identity;
		objectDrag.transform.localScale = Vector3.one;
		boundsItems = objectDrag.CalcBounds();
		
		UpdateRange();
		isUpdateListItem = true;
	}
	
	public void UpdateRange(){
		if(objectRange != null)
		{
			// range is expressed in ListParent-local units: objectRange's world scale plus the
			// offset, divided by ListParent's world scale. Example: scale 3, offset 0 and a
			// ListParent scale of 0.5 give width 6.
			float fwidth = (objectRange.transform.lossyScale.x + viewportOffsetSize.x)/objectDrag.transform.lossyScale.x;
			float fheight = (objectRange.transform.lossyScale.y + viewportOffsetSize.y)/objectDrag.transform.lossyScale.y;
			range = new Rect(
				objectRange.transform.localPosition.x + viewportOffsetPos.x - fwidth*0.5f,
				objectRange.transform.localPosition.y + viewportOffsetPos.y - fheight*0.5f,
				fwidth,fheight);
		}
	}

	/// <summary>アイテムがKTUIButtonだった場合KTUIListButtonに交換する</summary>
	public static void ReplaceButtonWithListButton(GameObject objItem, GameObject messageReciever = null){
		KTUIButton scriptButton = objItem.GetComponent<KTUIButton>();
		// Uses Unity's bool conversion of the component. The message receiver, mouse process type
		// and flash setting go to the new component, and the old one is removed at frame end.
		if(scriptButton)
		{
		    KTUIListButton listbutton = objItem.AddComponent<KTUIListButton>();

			listbutton.messageReciever = messageReciever;
			listbutton.mouseProcessType = scriptButton.mouseProcessType;
			listbutton.isFlashOnPush = scriptButton.isFlashOnPush;

			Destroy(scriptButton);
		}
	}
	
	/// <summary>
	/// Derives visibleRect from ListParent's offset to boundsMove.min and the camera's view size,
	/// padded by fSafeRange on every side.
	/// </summary>
	void UpdateVisibleRect()
	{
		if(!isUseVisibleRect){
			return;
		}
		if(objectDrag == null){
			return;
		}
		if(boxCollider == null){
			return;
		}
		
		Vector3 pos = objectDrag.transform.localPosition;
		Vector3 posMinOffset = boundsMove.min;
		
		// orthographicSize is half the view height; the width follows the collider box's aspect
		// ratio.
		float fCameraHeight = cameraViewport.orthographicSize*2;
		float fCameraWidth = fCameraHeight*boxCollider.size.x/boxCollider.size.y;
		float fSafe = fSafeRange;
		float fSafeRight = fSafeRange;
		float fSafeTop = fSafeRange;
		float fSafeBottom = fSafeRange;
		float a = fCameraWidth + fSafe + fSafeRight;
		float b = fCameraHeight + fSafeTop + fSafeBottom;
		var x = posMinOffset.x - pos.x + fSafe;
		var xmax = visibleRect.xMax - a;
		var y = posMinOffset.y - pos.y + fSafeTop;
		var ymax = visibleRect.yMax - b;
		// When all four new edges match the stored ones within 0.001, nothing is flagged and no
		// visibility check runs.
		if(Mathf.Abs(x - visibleRect.xMax) < 0.001f &&
			Mathf.Abs(xmax - visibleRect.xMin) < 0.001f &&
			Mathf.Abs(y - visibleRect.yMax) < 0.001f &&
			Mathf.Abs(ymax - visibleRect.yMin) < 0.001f ){
			return;
		}
		
		visibleRect.xMax = x;
		visibleRect.xMin = xmax;
		visibleRect.yMax = y;
		visibleRect.yMin = ymax;
		isNeedVisibleRectCheck = true;
	}
	
	/// <summary>
	/// Per-item record kept in add order: the item's center at add time and its collider, which may
	/// be null.
	/// </summary>
	class ShowItemListItems
	{
		public float cx;
		public float cy;
		public MouseCollider collider;

		public ShowItemListItems(float x,float y,MouseCollider c){
			cx = x;
			cy = y;
			collider = c;
		}
	}
	
	List<ShowItemListItems> showItemList = null;
	VisibleItemListItems[] visibleItemList = null;
	Rect visibleRect = new Rect(0,0,1,1);
	
	/// <summary>
	/// Keeps visibleItemList as the ordered indices of items that overlap visibleRect on the scroll
	/// axis, and flags UpdateVisibleRectItems only when that list changes.
	/// </summary>
	void CheckVisibleRectItems()
	{
		if(isUseVisibleRect){
			if(showItemList != null)
			{
				int nCount = showItemList.Count;
				List<VisibleItemListItems> pList = new List<VisibleItemListItems>();
				for(int i=0;i<nCount;i++)
				{
					ShowItemListItems p = showItemList[i];
					if(isFixX){
						// Example: cy −3 with height 1 spans −3.5..−2.5, so the item is kept for a
						// rect running from y −3 to 0.
						if(p.cy - recentItemBound.height*0.5f > visibleRect.y + visibleRect.height || p.cy + recentItemBound.height*0.5f < visibleRect.y){
							continue;
						}
					}else{
						if(p.cx - recentItemBound.width*0.5f > visibleRect.x + visibleRect.width || p.cx + recentItemBound.width*0.5f < visibleRect.x){
							continue;
						}
					}
					pList.Add(new VisibleItemListItems(i));
				}
				
				bool isNeedUpdate = false;
				// A different count, or any index differing at the same position, counts as a
				// change.
				if(visibleItemList == null || pList.Count != visibleItemList.Length)
				{
					isNeedUpdate = true;
				}
				if(isNeedUpdate == false)
				{
					int nCount2 = pList.Count;
					for(int i=0;i<nCount2; i++)
					{
						if(pList[i].nShowIndex != visibleItemList[i].nShowIndex)
						{
							isNeedUpdate = true;
							break;
						}
					}
				}
				if(isNeedUpdate)
				{
					visibleItemList = pList.ToArray();
					isNeedVisibleRectUpdate = true;
				}
			}
		}
		
		// Cleared even when isUseVisibleRect is off or no item was recorded.
		isNeedVisibleRectCheck = false;
	}
	
	struct VisibleItemListItems
	{
		/// <summary>
		/// Index into showItemList.
		/// </summary>
		public int nShowIndex;
		public VisibleItemListItems(int idx){
			nShowIndex = idx;
		}
	}
	
	/// <summary>
	/// Turns every recorded collider off, then turns the listed ones back on, so only visible items
	/// take mouse input.
	/// </summary>
	void UpdateVisibleRectItems()
	{
		if(visibleItemList == null){
			return;
		}
		
		int nItems = visibleItemList.Length;
		// An empty or missing list returns before the flag is cleared. Colliders keep their
		// current states, and the method runs again next frame.
		if(nItems <= 0){
			return;
		}
		
		// 1度全部のコライダーを無効にする
		foreach(var p in showItemList){
			if(p.collider != null && p.collider.enabled == true)
			{
				p.collider.enabled = false;
			}
		}
		
		for(int i=0;i<nItems;i++){
			int nShowIndex = visibleItemList[i].nShowIndex;
			ShowItemListItems p = showItemList[nShowIndex];
			if(p.collider != null && p.collider.enabled == false)
			{
				p.collider.enabled = true;
			}
		}
		
		isNeedVisibleRectUpdate = false;
	}
}
