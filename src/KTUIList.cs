/*
 * Builds a paged list view that is clipped to the rectangle of objectRange's renderer. On awake it
 * creates a child "ViewPort" object whose camera sits one depth above the parent camera. Under it
 * sit a "ListParent" and one KTUIListObject page per `pages`, laid out side by side. Each frame
 * UpdateProcess runs StartProcess once, which creates boxCollider, then fits the viewport camera's
 * rect to that collider area, clips it to the parent camera's rect, and moves ListParent toward
 * fMoveTo. Slide events either drag the whole page strip sideways or are forwarded to the current
 * page, and OnSlideEnd snaps the strip to a page through ChangePage.
 */
using UnityEngine;

public class KTUIList : ExMonoBehaviour
{
	public GameObject parent
	{
		get;
		set;
	}

	public GameObject objectRange = null;
	public GameObject NoDataButton = null;
	public GameObject objReceiver = null;
	/// <summary>
	/// LayerID.NotChange means "take objectRange's layer"; OnAwake replaces it before the viewport
	/// is created, so objectRange must be set by then.
	/// </summary>
	public LayerID viewportLayerID = LayerID.NotChange;

	public int lineItems = 1;
	public bool isEnableScroll = true;
	public bool isEnableSwipe = true;

	/// <summary>
	/// Sets the length of objBox and the page count; horizontal swiping between pages only happens
	/// when this is above 1.
	/// </summary>
	public int pages = 1;

	[HideInInspector]
	public bool isRender = true;

	private Camera cameraParent = null;
	private GameObject objectViewport = null;
	private MouseCollider boxCollider = null;
	private Camera cameraViewport = null;
	private GameObject[] objBox = null;
	private GameObject objectListParent = null;
	/// <summary>
	/// True while a horizontal drag owns the gesture; until OnSlideEnd clears it, slide events are
	/// not forwarded to the page.
	/// </summary>
	private bool isSwiping = false;
	/// <summary>
	/// Target local x of ListParent; it always lies between -fGap * (pages - 1) and 0.
	/// </summary>
	private float fMoveTo = 0.0f;
	/// <summary>
	/// Horizontal distance between page origins, set in MakeLists.
	/// </summary>
	private float fGap = 0.0f;
	private int nCurrentPage = 0;
	/// <summary>
	/// Units per second used when easing ListParent toward fMoveTo; set by ChangePage.
	/// </summary>
	private float fSpeed = 0.0f;
	/// <summary>
	/// Makes StartProcess run its setup only once, whichever of OnStart or UpdateProcess calls it
	/// first.
	/// </summary>
	private bool isStartProcess = false;

	protected override void OnAwake ()
	{
		base.OnAwake();

		// Used for the viewport's camera depth here and later to clip the viewport rect.
		cameraParent = gameObject.GetCamera();
		if(viewportLayerID == LayerID.NotChange)
		{
			viewportLayerID = (LayerID)objectRange.layer;
		}

		//ビューポートの設定
		objectViewport = new GameObject("ViewPort");
		objectViewport.layer = (int)viewportLayerID;
		objectViewport.transform.parent = transform;
		objectViewport.transform.localPosition = Vector3.zero;
		objectViewport.transform.localRotation = Quaternion.identity;
		objectViewport.transform.localScale = Vector3.one;
		// Depth of parent + 1 makes the viewport camera draw after the parent camera.
		objectViewport.AddCameraComponent<KTUIListBoxViewport>((LayerID)objectViewport.layer,
		                                                       cameraParent.depth + 1.0f,
		                                                       false);
		cameraViewport = objectViewport.GetComponent<Camera>();
		
		//リストの設定
		MakeLists();
	}

	/// <summary>
	/// Requires objectViewport to exist, so it has to run after the viewport setup in OnAwake.
	/// </summary>
	protected void MakeLists()
	{
		objBox = new GameObject[pages];
		objectListParent = new GameObject("ListParent");
		objectListParent.transform.parent = objectViewport.transform;
		objectListParent.transform.localPosition = new Vector3(0.0f, 0.0f, 100.0f);
		
		
		Bounds bounds = objectRange.GetComponent<Renderer>().bounds;
		// Bounds are in world units, but they are centred on objectRange's local position, so
		// uiRange is the visible area of each page in list space.
		Rect uiRange = new Rect(objectRange.transform.localPosition.x - (bounds.size.x * 0.5f),
		                        objectRange.transform.localPosition.y - (bounds.size.y * 0.5f),
		                        bounds.size.x,
		                        bounds.size.y);
		
		// Pages are spaced 10% wider than the visible area; e.g. width 10 gives fGap 11 and pages
		// at x 0, 11 and 22.
		fGap = (uiRange.width * 1.1f);
		for(int i = 0; i < pages; ++i)
		{
			objBox[i] = new GameObject("List" + i);
			objBox[i].layer = (int)viewportLayerID;
			objBox[i].transform.parent = objectListParent.transform;
			objBox[i].transform.localScale = Vector3.one;
			objBox[i].transform.localPosition = new Vector3(fGap * i, 0.0f, 100.0f);
			KTUIListObject uiListObject = objBox[i].AddComponent<KTUIListObject>();
			uiListObject.range				=	uiRange;
			uiListObject.lineItems			=	lineItems;
			uiListObject.isEnableScroll		=	isEnableScroll;
			// Swiping inside a page depends only on there being more than one page, not on this
			// component's isEnableSwipe field.
			uiListObject.isEnableSwipe		=	(pages > 1);
			uiListObject.parent				=	gameObject;
			uiListObject.NoDataButton		=	NoDataButton;
			if (objReceiver != null)
			{
				uiListObject.objReceiver = objReceiver;
			}
		}
	}

	// Use this for initialization
	protected override void OnStart () 
	{
		base.OnStart();
		StartProcess();
	}

	public void StartProcess()
	{
		if(isStartProcess == false)
		{
			// The collider matches objectRange's local centre and its renderer size, and it also
			// defines the viewport rect below.
			boxCollider = gameObject.AddComponent<MouseCollider>();
			
			boxCollider.center = new Vector2(objectRange.transform.localPosition.x, objectRange.transform.localPosition.y);
			boxCollider.size = objectRange.GetComponent<Renderer>().bounds.size;
			
			Rect cameraRect = CameraMain.GetCameraRect(new Rect(0.0f, 0.0f, 1.0f, 1.0f));
			cameraViewport = objectViewport.GetComponent<Camera>();
			// World position of the collider's lower-left corner, including the object's scale,
			// converted to a screen point through the viewport camera.
			Vector2 screenPosition = GameMath.Point2Screen(
			    new Vector2(transform.position.x + (boxCollider.center.x - (boxCollider.size.x * 0.5f)) * transform.lossyScale.x,
			                transform.position.y + (boxCollider.center.y - (boxCollider.size.y * 0.5f)) * transform.lossyScale.y),
			    cameraViewport);
			
			cameraViewport.rect = new Rect(screenPosition.x,
			                               screenPosition.y,
			                               boxCollider.size.x * transform.lossyScale.x * GameDefine.fPointX2ScreenX * cameraRect.width,
			                               boxCollider.size.y * transform.lossyScale.y * GameDefine.fPointY2ScreenY * cameraRect.height);
			
			// This size is only used until the first UpdateCameraViewport, which recomputes it
			// from CameraMain's orthographic size.
			cameraViewport.orthographicSize = 4.8f * cameraViewport.rect.height / CameraMain.GetCameraHeightRate(cameraViewport);

			isStartProcess = true;
		}
	}

	// Update is called once per frame
	protected override void OnUpdate () 
	{	
		base.OnUpdate();
		UpdateProcess();
	}

	/// <summary>
	/// Passing true also drives UpdateProcess on every page object.
	/// </summary>
	public void UpdateProcess(bool isListObjectUpdate = false)
	{
		StartProcess();

		UpdateCameraViewport();

		if(pages > 1 && isEnableSwipe)
		{
			// While dragging, the strip follows the finger directly; after release it eases toward
			// fMoveTo at fSpeed.
			if(isSwiping)
			{
				objectListParent.transform.localPosition = new Vector3(fMoveTo,
				                                                       objectListParent.transform.localPosition.y,
				                                                       objectListParent.transform.localPosition.z);
			}
			else
			{
				objectListParent.transform.localPosition = Vector3.MoveTowards(objectListParent.transform.localPosition,
				                                                               new Vector3(fMoveTo,
				            objectListParent.transform.localPosition.y,
				            objectListParent.transform.localPosition.z),
				                                                               fSpeed * Time.deltaTime);
			}
		}
		
		if(isListObjectUpdate == true)
		{
			for(int i = 0; i < pages; ++i)
			{
				objBox[i].GetComponent<KTUIListObject>().UpdateProcess();
			}
		}
	}

	public void OnSliding(MouseManager_EventParam p)
	{
		if(!isEnableSwipe)
		{
			return;
		}
		
		if(isSwiping)
		{
			//スベスベと移動
			fMoveTo = objectListParent.transform.localPosition.x + p.vectDrag.x;
			// The clamp keeps the strip between the first and the last page; e.g. 3 pages with
			// fGap 11 allow x from -22 to 0.
			fMoveTo = Mathf.Clamp(fMoveTo, -fGap * (pages - 1), 0.0f);
			p.device.ResetMove();
		}
		else
		{
			//めくるのを阻止
			objBox[nCurrentPage].SendMessage("OnSliding", p);
		}
	}
	public void OnSlideStart(MouseManager_EventParam p)
	{
		if(!isEnableSwipe)
		{
			return;
		}
		
		Vector3 drag = p.vectDrag;
		// A swipe starts only when the drag is more horizontal than vertical and there is more
		// than one page; otherwise the current page handles the gesture, for example its own
		// scrolling.
		if(Mathf.Abs(drag.x) > Mathf.Abs(p.vectDrag.y) && pages > 1) {
			isSwiping = true;
		}
		else
		{
			objBox[nCurrentPage].SendMessage("OnSlideStart", p);
		}
		
	}
	public void OnSlideEnd(MouseManager_EventParam p)
	{
		if(!isEnableSwipe)
		{
			return;
		}
		
		if(isSwiping)
		{
			isSwiping = false;
			
			//どっちにしまるか
			int nPage = 0;
			// The strip's position measured in pages; e.g. x = -15.4 with fGap 11 gives 1.4.
			float fFlick = objectListParent.transform.localPosition.x / -fGap;
			// Moving forward, passing 20% of a page is enough to advance: from page 1, fFlick 1.4
			// has remainder 0.4 > 0.2, so it snaps to page 2.
			if(fFlick > nCurrentPage)
			{
				if(fFlick % 1 > 0.2f)
				{
					nPage = Mathf.CeilToInt(fFlick);
				}
				else
				{
					nPage = Mathf.FloorToInt(fFlick);
				}
			}
			else
			{
				// Moving back, the strip must go more than 20% past a page boundary: from page 2,
				// fFlick 1.7 has remainder 0.7 < 0.8, so it floors to page 1.
				if(fFlick % 1 < 0.8f)
				{
					nPage = Mathf.FloorToInt(fFlick);
				}
				else
				{
					nPage = Mathf.CeilToInt(fFlick);
				}
			}
			
			//同じコーナーだったら触らない
			if(nPage != nCurrentPage)
			{
				if(parent != null)
				{
					// DontRequireReceiver keeps SendMessage from failing when parent has no
					// ChangeTab method.
					parent.SendMessage("ChangeTab", nPage, SendMessageOptions.DontRequireReceiver);
				}
				// Flick効果音
				SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
			}
			
			// Called even when the page is unchanged, so a short drag eases back to the current
			// page.
			ChangePage(nPage);
		}
		else
		{
			objBox[nCurrentPage].SendMessage("OnSlideEnd", p);
		}
	}

	/// <summary>
	/// Does not check the range; nPage must be a valid page index. With swiping the move takes 0.5
	/// s at no less than 10 units/s, e.g. a distance of 11 gives speed 22. Without swiping the
	/// strip jumps to the page.
	/// </summary>
	public void ChangePage(int nPage)
	{
		nCurrentPage = nPage;

		if(isEnableSwipe)
		{
			fMoveTo = -fGap * nCurrentPage;
			fSpeed = Mathf.Abs(fMoveTo - objectListParent.transform.localPosition.x) / 0.5f;
			if(fSpeed < 10.0f) {
				fSpeed = 10.0f;
			}
		}
		else
		{
			float fPosX = -fGap * nCurrentPage;
			objectListParent.transform.localPosition = new Vector3(fPosX,
			                                                       objectListParent.transform.localPosition.y,
			                                                       objectListParent.transform.localPosition.z);
		}
	}

	/// <summary>
	/// nPage indexes objBox and must be below pages.
	/// </summary>
	public void AddListItem(GameObject obj, int nPage = 0)
	{
		objBox[nPage].GetComponent<KTUIListObject>().AddListItem(obj);
	}

	public void DeletePage(int nPage)
	{
		objBox[nPage].GetComponent<KTUIListObject>().DeleteAllItems();
	}

	public void DeleteAllItems()
	{
		for(int i = 0; i < pages; ++i)
		{
			objBox[i].GetComponent<KTUIListObject>().DeleteAllItems();
		}
	}
	
	public void RefreshAllItems()
	{
		for (int i = 0; i < pages; ++i)
		{
			objBox[i].GetComponent<KTUIListObject>().RefreshAllItems();
		}
	}

	/// <summary>
	/// ビューポートレイヤーを変更
	/// </summary>
	public void ChangeViewportLayerID(LayerID nID)
	{
		viewportLayerID = nID;
		objectViewport.layer = (int)nID;
		// The viewport camera then draws only that one layer.
		cameraViewport.cullingMask = 1 << (int)nID;
	}
	
	/// <summary>
	/// CameraViewportを更新
	/// </summary>
	private void UpdateCameraViewport()
	{
		// Unlike StartProcess, this passes the camera's targetTexture when getting the camera
		// rect.
		Rect cameraRect = CameraMain.GetCameraRect(new Rect(0.0f, 0.0f, 1.0f, 1.0f), cameraViewport.targetTexture);
		Vector2 screenPosition = GameMath.Point2Screen(
		    new Vector2(transform.position.x + (boxCollider.center.x - (boxCollider.size.x * 0.5f)) * transform.lossyScale.x,
		                transform.position.y + (boxCollider.center.y - (boxCollider.size.y * 0.5f)) * transform.lossyScale.y),
		    cameraViewport);
		
		Rect drawRect = new Rect(screenPosition.x,
		                         screenPosition.y,
		                         boxCollider.size.x * transform.lossyScale.x * GameDefine.fPointX2ScreenX * cameraRect.width,
		                         boxCollider.size.y * transform.lossyScale.y * GameDefine.fPointY2ScreenY * cameraRect.height);
		
		// The size is scaled by the unclipped height, so the clipping below cuts off the view
		// without rescaling its content.
		cameraViewport.orthographicSize = CameraMain.Instance.GetOrthographicSize() * drawRect.height / CameraMain.GetCameraHeightRate(cameraViewport);

		// The unclipped rect is applied first and replaced below when clipping still leaves a
		// visible area.
		cameraViewport.rect = drawRect;
		objectViewport.GetComponent<CameraBase>().isRender = isRender;

		// Trims drawRect to the parent camera's rect; e.g. x 0.1 and width 0.5 against a parent
		// xMin of 0.2 becomes x 0.2 and width 0.4.
		if(cameraParent != null) {
			if(drawRect.xMin < cameraParent.rect.xMin) {
				drawRect.width -= (cameraParent.rect.xMin - drawRect.xMin);
				drawRect.x = cameraParent.rect.xMin;
			}
			if(drawRect.yMin < cameraParent.rect.yMin) {
				drawRect.height -= (cameraParent.rect.yMin - drawRect.yMin);
				drawRect.y = cameraParent.rect.yMin;
			}
			if(drawRect.xMax > cameraParent.rect.xMax) {
				drawRect.width -= (drawRect.xMax - cameraParent.rect.xMax);
			}
			if(drawRect.yMax > cameraParent.rect.yMax) {
				drawRect.height -= (drawRect.yMax - cameraParent.rect.yMax);
			}
		}

		// If nothing remains after clipping, rendering is turned off instead of giving the camera
		// an empty rect.
		if(drawRect.width > 0.0f && drawRect.height > 0.0f)
		{
			cameraViewport.rect = drawRect;
			objectViewport.GetComponent<CameraBase>().isRender = isRender;
		}
		else
		{
			objectViewport.GetComponent<CameraBase>().isRender = false;
		}
	}
}
