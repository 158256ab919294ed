/*
 * Scrollable list area. AddListItem parents each item under a generated ListParent object and
 * stacks it downward in rows of lineItems; scrolling moves that object in y within boundsMove.
 * Each frame UpdateProcess makes sure setup has run, recomputes bounds when flagged, syncs the
 * scroll bar, then applies and decays the inertial vectScroll. Slide events pick either a
 * horizontal swipe forwarded to parent or a vertical scroll that feeds vectScroll. While the bar
 * is showing, its pos decides where the list sits.
 */
using UnityEngine;

/// <summary>
/// KTUIListObject
/// 
/// リストの表示領域を登録する。
/// 
/// history
/// 2013/12/20	ゼロベースから作成
/// 2014/11/12	KTPlugIns空間化
/// </summary>

//KTUIListObject
public class KTUIListObject : ExMonoBehaviour {

	public Rect range = new Rect();						//リストエリア
	public bool isEnableSwipe = false;					//スワイプ判定を有効化
	public int lineItems = 1;							//１行に配置するアイテム数（※追加のみ対応）
	private GameObject objectScrollBar = null;			//スクロールバーのオブジェクト
	public KTUIScrollBar	scriptScrollBar = null;		//スクロールバー
	public bool isEnableScroll = true;					//スクロールが有効か
	public GameObject NoDataButton = null;				//空データのボタン
	protected bool isUpdateListItem = true;				//リストの再計算が必要か
	private bool isResetScroll = true;					//スクロールのオフセットを初期化するか
	public float itemSpace = 0;							//アイテムの間隔
	public GameObject objReceiver = null;				//スクロールの終端等を報告するオブジェクト

	private int nItems = 0;								//アイテム数

	private GameObject objectDrag = null;				//ドラッグ移動オブジェクト
	private Bounds boundsItems = new Bounds();			//アイテム配置領域
	private float rowBaseY = 0f;						//現在の行の配置基準
	private Bounds boundsMove = new Bounds();			//移動限界領域
	protected const float fSafeRange = 0.099999994f;
	private GameObject objNoData = null;				//データ無しオブジェクト
	private Vector3 vectScroll = new Vector3();			//現在のスクロール値
	private float fScrollAlpha = 0f;					//スクロールバー表示値
	private bool isSwiping = false;						//スワイプ中か
	private bool isScrolling = false;					//スクロール中か
	private Rect recentItemBound = new Rect();			//最後に追加がアイテム領域
	
	//追加（16.06.16）
	private GameObject objectScrollBar_Bar = null;		//スクロールバーのバー
	private GameObject objectScrollBar_Base = null;		//スクロールバーのベース
	private bool bReachEnd = false;						//終端に達しているか

	//parent情報（呼び出し元）
	public GameObject parent{get;set;}

	protected override void OnAwake(){
		base.OnAwake();

		//ドラッグ移動オブジェクト作成
		CreateObjectDrag();
	}

	private bool isVerticalAdd{
		get{
			return true;
		}
	}

	private bool isStartProcess = false;
	protected override void OnStart(){
		base.OnStart();

		StartProcess();
	}

	//開始処理
	public void StartProcess(){
		// isStartProcess makes this run once. It is called from OnStart and at the top of every
		// UpdateProcess, so an update that comes first still finds the scroll bar set up.
		if(!isStartProcess){
			//ScrollBar追加
			objectScrollBar = GameObject.Instantiate(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.ScrollBar)) as GameObject;
			objectScrollBar.transform.parent = this.transform;
			objectScrollBar.transform.localScale = Vector3.one;
			objectScrollBar.SetLayerChildAll(gameObject);
			
			//scrollBarを検索
			scriptScrollBar = objectScrollBar.GetComponent(typeof(KTUIScrollBar)) as KTUIScrollBar;
			
			// スクロールバーにメッセージを送ってくるオブジェクトを設定
			if(scriptScrollBar!=null)
			{
				scriptScrollBar.SetMouseMessageReceiver(gameObject);
			}

			objectScrollBar_Bar = objectScrollBar.FindFromNameInChild("Bar");
			objectScrollBar_Base = objectScrollBar.FindFromNameInChild("Base");

			// Registers the bar's two parts, plus this object, the drag object and its current
			// children as scrolled items. Later items are registered by AddListItem, with the Bar
			// only.
			KTUIScrollBar.RegisterScrollBar(objectScrollBar_Bar);
			KTUIScrollBar.RegisterScrollBar(objectScrollBar_Base);

			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar, gameObject);
			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base , gameObject);
			if(objectDrag!=null){
				KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar , objectDrag);
				KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base , objectDrag);
				foreach(Transform child in objectDrag.transform){
					KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar , child.gameObject);
					KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base , child.gameObject);															
				}
			}

			//初期化
			UpdateListItem();

			UpdateScrollBarSize();
			UpdateScrollBarPosition();
			vectScroll = Vector3.zero;			

			isStartProcess = true;
		}	
	}
	protected override void OnDestroyCalled(){
		base.OnDestroyCalled();

		KTUIScrollBar.UnregisterScrollBar(objectScrollBar_Bar);
		KTUIScrollBar.UnregisterScrollBar(objectScrollBar_Base);
	}
	protected override void OnUpdate(){
		base.OnUpdate();

		UpdateProcess();
	}

	//Update
	public void UpdateProcess(){
		StartProcess();

		if(isUpdateListItem){
			UpdateListItem();
		}

		UpdateScrollBarSize();		//スクロールバーの大きさ更新

		// UpdateScrollBarSize has already placed the drag object from the bar pos. With the bar
		// showing, the new pos set here takes effect in the next frame's size update.
		Scroll(vectScroll);		//実際にスクロールを反映

		// Inertia shrinks by a factor of 0.1 per second whatever the frame rate; at 60 fps each
		// frame multiplies it by about 0.962. Setting isResetScroll makes the next OnSliding
		// replace vectScroll instead of adding to it.
		vectScroll *= Mathf.Pow(0.1f, Time.deltaTime);		//スクロールの減衰
		isResetScroll = true;
	}

	//スクロール
	protected void Scroll(Vector3 vect){

		//終端判定
		if(!bReachEnd){
			Vector3 p = objectDrag.transform.localPosition;
			if(p.y >= boundsMove.max.y){

				bReachEnd = true;
				if(objReceiver!=null){
					objReceiver.SendMessage("OnReachEnd", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		if(scriptScrollBar!=null && scriptScrollBar.IsShowingScrollBar()){
			if(Mathf.Abs(transform.lossyScale.x) > 0.0001f){
				if(Mathf.Abs(transform.lossyScale.y) > 0.0001f){
					if(vect != Vector3.zero){
						float val = objectDrag.transform.localPosition.y + vect.y / transform.lossyScale.y;
						Vector3 p = ClampDragObjectPos(new Vector3(objectDrag.transform.localPosition.x , val , objectDrag.transform.localPosition.z));
						// Maps the clamped y to a bar position. With boundsMove.min.y 0, size 300
						// and y 150, rate is 0.5; total 800 and page 500 then give pos 150.
						float rate = Mathf.Abs(p.y - boundsMove.min.y)/boundsMove.size.y;				
						scriptScrollBar.pos = rate * (scriptScrollBar.total - scriptScrollBar.page) ;
					}
				}
			}
		}else{
			if(Mathf.Abs(transform.lossyScale.x) > 0.0001f){
				if(Mathf.Abs(transform.lossyScale.y) > 0.0001f){
					SetDragObjectPos(new Vector3(objectDrag.transform.localPosition.x + vect.x / transform.lossyScale.x , objectDrag.transform.localPosition.y + vect.y / transform.lossyScale.y , objectDrag.transform.localPosition.z));
					UpdateScrollBarPosition();
				}
			}
		}
	}

	//スクロールバーの大きさを更新
	protected virtual void UpdateScrollBarSize(){
		if(objectScrollBar == null)return;
		if(!isVerticalAdd)return;

		// The page is the visible height and the total is the items' height, so the list can only
		// scroll when the items are taller than range.
		scriptScrollBar.length = range.height;

		scriptScrollBar.total = boundsItems.size.y;
		scriptScrollBar.page = range.height;

		float spaceRate = scriptScrollBar.total - scriptScrollBar.page;
		// This is the inverse of the mapping in Scroll: pos over (total - page) gives a 0..1 rate,
		// which is placed along boundsMove in y.
		if(spaceRate > 0){
			float rate = scriptScrollBar.pos / (scriptScrollBar.total - scriptScrollBar.page);
			objectDrag.transform.localPosition = new Vector3(
				objectDrag.transform.localPosition.x,
				rate * boundsMove.size.y + boundsMove.min.y,
				objectDrag.transform.localPosition.z
				);
		}

		float scrollBarWidth = scriptScrollBar.width;

		//横方向にずらす
		objectScrollBar.transform.localPosition = new Vector3(range.xMax - scrollBarWidth * 0.5f , 0 , 1);
	}

	//スクロールバーの位置を更新
	protected virtual void UpdateScrollBarPosition(){
		if(isScrolling || Mathf.Abs(vectScroll.y) > 0.001f)
		{
			fScrollAlpha = GameMath.MoveValue(fScrollAlpha , 3f , Time.deltaTime / 0.33f);
			if(fScrollAlpha >= 1f){
				fScrollAlpha = 3f;
			}
		}else{
			fScrollAlpha = GameMath.MoveValue(fScrollAlpha , 0 , Time.deltaTime / 0.5f);
		}
		fScrollAlpha = 1f;	//常設

		scriptScrollBar.alpha = Mathf.Clamp01(fScrollAlpha);
	}

	//スクロールやスワイプ
	public void OnSliding(MouseManager_EventParam p){
		//スクロール
		if(isScrolling)
		{
			if(isEnableScroll){
				// The first drag event after an update replaces the inertia and later ones in the
				// same frame add to it. So vectScroll carries the latest frame's drag when the
				// finger lifts.
				if(isResetScroll){
					vectScroll = p.vectDrag;
					isResetScroll = false;
				}else{
					vectScroll += p.vectDrag;
				}
				p.device.ResetMove();
			}
		}

		//スワイプ通知
		if(isSwiping){
			parent.SendMessage("OnSliding" , p);
		}
	}

	//スクロールやスワイプの開始（スワイプかスクロールかここで判定する）
	public void OnSlideStart(MouseManager_EventParam p){

		Vector3 v = p.vectDrag;
		// The gesture is a swipe only when horizontal movement is strictly larger and swipes are
		// enabled; a tie is a scroll. The choice lasts until OnSlideEnd or the next mouse down.
		if(Mathf.Abs(v.x) > Mathf.Abs(p.vectDrag.y) && isEnableSwipe)
		{
			//横の移動量の方が大きければスワイプ
			parent.SendMessage("OnSlideStart" , p , SendMessageOptions.DontRequireReceiver);
			isSwiping = true;
		}else{
			//縦の移動量の方が大きければスクロールバー
			isScrolling = true;
		}
	}

	//スクロールやスワイプの終了
	public void OnSlideEnd(MouseManager_EventParam p){
		if(isSwiping){
			parent.SendMessage("OnSlideEnd" , p , SendMessageOptions.DontRequireReceiver);
		}

		isSwiping = false;
		isScrolling = false;
	}

	//マウスダウン
	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p) {
		StopScroll();
		isSwiping = false;
		isScrolling = false;
		
		base.OnMouseEvent_MouseDown(p);
	}
	
	//スクロールを止める
	public bool StopScroll(){
        bool isStop = false;
		// Returns true when the x-y inertia speed was above 0.01 before clearing, meaning a moving
		// list was stopped.
		if (Mathf.Sqrt(vectScroll.x * vectScroll.x + vectScroll.y * vectScroll.y) > 0.01f)
		{
            isStop = true;
		}
		vectScroll = Vector3.zero;
		isResetScroll = true;
        return isStop;
	}

	//スクロールバーがある時にドラッグ開始しましたよ通知
	public void OnDragging(string name){
		// Reacts only to its own scroll bar, matched by name. Stopping inertia keeps it from
		// moving the list while the bar is dragged.
		if(scriptScrollBar != null && scriptScrollBar.name == name){
			StopScroll();
		}
	}
	
	//スクロールバーがある時にページ移動開始しましたよ通知
	public void OnScrollPage(string name){
		if(scriptScrollBar != null && scriptScrollBar.name == name){
			StopScroll();
		}
	}

	//スクロールホイール（スクロールバーがある時のみ）
	public void OnMouseWheel(MouseManager_EventParamDirect p){

		if(scriptScrollBar != null && scriptScrollBar.IsShowingScrollBar() && objectDrag!=null){
			// Each wheel step scrolls by the height of the most recently added item. A
			// non-negative fParam scrolls toward the top and a negative one toward the end.
			bool isWheelUp = p.fParam >= 0;
			float val = isWheelUp ? -recentItemBound.height : recentItemBound.height;

			StopScroll();
			Scroll(new Vector3(0 , val , 0));
		}
	}
	
	//リストにアイテムを追加
	public void AddListItem(GameObject obj)
	{
		if(objNoData!=null)objNoData.SetActive(false);

		Rect rect = obj.GetBound();
		float x , y;
		float z = 10;
		if(isVerticalAdd){
			int line = nItems % lineItems;
			x = range.width * ((line + 0.5f)/ (float)lineItems - 0.5f);
			// Places the item's top below the lowest existing bound plus itemSpace. The base is
			// taken from boundsItems when a row starts, so items in the same row share this y.
			if(line == 0) rowBaseY = boundsItems.min.y;
			y = rowBaseY - (rect.yMax + itemSpace);
		}else{
			int line = nItems % lineItems;
			y = range.height * ((line + 0.5f)/ (float)lineItems - 0.5f);
			x = boundsItems.max.x + (-rect.xMin + itemSpace);
		}
		
		MouseCollider mc = obj.GetCollider();
		Vector2 mc_center;
		// The collider center is read before the reparenting and layer change and written back
		// after them.
		if(mc == null){
			mc_center = Vector2.zero;
		}else{
			mc_center = new Vector2(mc.center.x , mc.center.y);
		}

		obj.transform.parent=objectDrag.transform;
		obj.transform.localPosition=new Vector3(x , y , z);

		obj.SetLayerChildAll(gameObject);

		if(mc != null){
			mc.center = mc_center;
		}

		KTUIListButton listbtn = obj.GetComponent(typeof(KTUIListButton)) as KTUIListButton;
		if(listbtn != null){
			listbtn.listUI = gameObject;
		}

		//アイテム数加算
		nItems++;
		// Bounds are refreshed when a row fills, so the next row's rowBaseY sits below it.
		// isUpdateListItem also makes the next update recompute them.
		if(nItems % lineItems == 0){
			//リストの座標と大きさを更新
			boundsItems = objectDrag.CalcBounds();
		}

		isUpdateListItem = true;

		recentItemBound = rect;

		if(objectScrollBar_Bar!=null){
			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar , obj);
		}
	}
	
	//リスト内全アイテムの配置とドラッグ領域を更新
	public virtual void UpdateListItem(){
		boundsItems = objectDrag.CalcBounds();

		float vx0 = 0 , vx1 = 0;
		float vy0 = 0 , vy1 = 0;
		float vz0 = 0 , vz1 = 0;

		// vy0 is the offset that puts the item top, plus fSafeRange, at the top of range; vy1 puts
		// the item bottom at the bottom. Ignoring fSafeRange, height 400 with items from y 0 to
		// -1000 gives 200 and 800. If the items fit, vy1 is raised to vy0 and the list stays
		// pinned at the top.
		vy0 = range.height * 0.5f - (boundsItems.max.y + fSafeRange);
		vy1 = -range.height * 0.5f - (boundsItems.min.y - fSafeRange);
		if(vy1 < vy0)
			vy1 = vy0;

		boundsMove = new Bounds();
		// Offsets are added to the drag object's current position. The x and z offsets stay zero,
		// so only y can change.
		boundsMove.min = new Vector3(objectDrag.transform.localPosition.x + vx0 , objectDrag.transform.localPosition.y + vy0 , objectDrag.transform.localPosition.z + vz0);
		boundsMove.max = new Vector3(objectDrag.transform.localPosition.x + vx1 , objectDrag.transform.localPosition.y + vy1 , objectDrag.transform.localPosition.z + vz1);

		isUpdateListItem = false;
	}
	
	//ポジションが動作範囲を超えないように修正
	private Vector3 ClampDragObjectPos(Vector3 pos){
		float x = pos.x;
		float y = pos.y;

		if(x < boundsMove.min.x)	x = boundsMove.min.x;
		if(x > boundsMove.max.x)	x = boundsMove.max.x;
		if(y < boundsMove.min.y)	y = boundsMove.min.y;
		if(y > boundsMove.max.y)	y = boundsMove.max.y;

		return new Vector3(x , y , pos.z);
	}
	
	//ドラッグ移動オブジェクトのポジションを制限付きで移動
	private void SetDragObjectPos(Vector3 pos){
		objectDrag.transform.localPosition = ClampDragObjectPos(pos);
	}

	//すべてのアイテムを削除
	public void DeleteAllItems(){
		// Destroys the drag object along with every item and builds a fresh one. boundsItems is
		// cleared first, so the new no-data object is placed as in an empty list.
		objectDrag.EnableCameraAll(false);
		objectDrag.EnableRendererChildAll(false);
		GameObject.Destroy(objectDrag);
		boundsItems = new Bounds();
		CreateObjectDrag();
		nItems = 0;

		if(scriptScrollBar!=null){
			scriptScrollBar.pos = 0;
		}

	}

	//すべてのアイテムにRefreshを送る
	public void RefreshAllItems(){
		gameObject.BroadcastMessage("Refresh" , SendMessageOptions.DontRequireReceiver);
	}

	//ドラッグ移動オブジェクト
	protected virtual void CreateObjectDrag(){
		//ドラッグ移動オブジェクトの作成
		objectDrag = new GameObject("ListParent");
		objectDrag.transform.parent = gameObject.transform;
		objectDrag.transform.localPosition = new Vector3(0 , 0 , 100);
		objectDrag.transform.localRotation = Quaternion.identity;
		objectDrag.transform.localScale = Vector3.one;
		objectDrag.layer = gameObject.layer;

		if(NoDataButton!=null){
			Rect rect = NoDataButton.GetBound();
			float x , y;
			float z = 10;
			if(isVerticalAdd){
				int line = 0;
				x = range.width * ((line + 0.5f)/ (float)lineItems - 0.5f);
				y = boundsItems.min.y - (rect.yMax + itemSpace);
			}else{
				int line = 0;
				y = range.height * ((line + 0.5f)/ (float)lineItems - 0.5f);
				x = boundsItems.max.x + (-rect.xMin + itemSpace);
			}

			objNoData = GameObject.Instantiate(NoDataButton) as GameObject;
			objNoData.transform.parent=objectDrag.transform;
			objNoData.transform.localPosition=new Vector3(x , y , z);
			objNoData.transform.localRotation = Quaternion.identity;
			objNoData.SetLayerChildAll(gameObject);
		}

		isUpdateListItem = true;
	}
}
