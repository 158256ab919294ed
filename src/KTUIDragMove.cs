/*
 * Moves and scales an object (moveObject, or this object when that is unset) in response to slide
 * and multi-touch events, and also acts as a button on tap and long touch. Starting and ending a
 * drag switch the sorting layer of the object and its children between the dragging and normal
 * layer names and notify messageReciever. Each move sends a SlidingParam as OnBeforeDragging, so
 * the receiver can change fMoveX and fMoveY before the position is applied; scaling likewise sends
 * a ScalingParam as OnBeforeScaling before the scale is set. Slide handlers return early when the
 * special rule disables sliding.
 */
using UnityEngine;

/// <summary>
/// Dragのハンドリング
/// </summary>
public class KTUIDragMove : ExMonoBehaviour
{
    public class ScalingParam
    {
        public float fScale;
        public ScalingParam(float f) { fScale = f; }
    }
    public class SlidingParam
    {
        /// <summary>
        /// Holds the world position, local position, object name and x scale from before the move.
        /// movePos converts between the offsets and an absolute local position; with localPos
        /// (2,3), setting movePos to (5,3) gives fMoveX 3 and fMoveY 0.
        /// </summary>
        public SlidingParam(Vector3 p, Vector3 lp, string n, float s) { pos = p; localPos = lp; name = n; fScale = s; }

        /** スケール */
        public float fScale { get; private set; }
        /** 座標 */
        public Vector3 pos { get; private set; }
        /** ローカル座標 */
        public Vector3 localPos { get; private set; }
        /** 動かす座標 */
        public Vector3 movePos
        {
            get { return localPos + new Vector3(fMoveX, fMoveY, 0.0f); }
            set
            {
                fMoveX = value.x - localPos.x;
                fMoveY = value.y - localPos.y;
            }
        }
        /** オブジェクト名 */
        public string name { get; private set; }

        /** 動かすX座標 */
        public float fMoveX;
        /** 動かすY座標 */
        public float fMoveY;
    }
    /** 移動オブジェクト */
    public GameObject moveObject;
    /** メッセージの送り先 */
    public GameObject messageReciever;
    /** ソートレイヤー保存 */
    private string sortingLayerNameBackup;
    /** ホイールスケールの有無 */
    public bool isAutoWheelScaling;

    protected override void OnStart()
    {
        base.OnStart();
        if (isCreateCollider) CreateCollider();
    }
    /**
     * マルチタッチ開始
     */
    public void OnStartMultiTouch(MouseManager_EventParam_MultiTouch p)
    {
        StartDrag();
    }
    /**
     *  マルチタッチ更新
    */
    public void OnMultiTouching(MouseManager_EventParam_MultiTouch p)
    {
        // Pans by the touch movement first, then applies pinch scaling only when exactly two
        // pointers are down.
        Dragging(p.vect);
        if (p.pointDevices.Length == 2)
        {
            var camera = moveObject != null ? moveObject.GetCamera() : gameObject.GetCamera();
            var trans = moveObject != null ? moveObject.transform : transform;
            Vector3 center = Vector3.zero;
            if (camera != null)
            {
                // The pinch center is turned from a global pixel position into a point local to
                // the moved transform; without a camera it stays at the local origin.
                center = trans.InverseTransformPoint(camera.GlobalPixel2Pos(p.posGlobal));
            }
            Scaling(center, p.length);
        }
        p.device.ResetMultiTouchMove();
    }
    /**
     *  マルチタッチ終了
    */
    public void OnEndMultiTouch(MouseManager_EventParam_MultiTouch p)
    {
        EndDrag();
    }
    /**
     *  ドラッグハンドリング
    */
    public void OnSliding(MouseManager_EventParam p)
    {
        if (GameWorkData.Instance.specialRule.isDisable_Slide) return;
        Dragging(p.vectDrag);
        p.device.ResetMove();
    }
    /**
     * ドラッグ開始ハンドリング
    */
    public void OnSlideStart(MouseManager_EventParam p)
    {
        if (GameWorkData.Instance.specialRule.isDisable_Slide) return;
        StartDrag();
    }
    /**
     *  ドラッグ終了ハンドリング
    */
    public void OnSlideEnd(MouseManager_EventParam p)
    {
        if (GameWorkData.Instance.specialRule.isDisable_Slide) return;
        EndDrag();
    }

    /** スケーリング */
    private void Scaling(Vector3 center, float fMove)
    {
        // Scale factor 1.5^fMove: 1 gives 1.5x, −1 gives about 0.667x, and 0 leaves the scale
        // unchanged.
        float fNewScale = Mathf.Pow(1.5f, fMove);
        var trans = moveObject != null ? moveObject.transform : transform;
        ScalingParam cParam = new ScalingParam(trans.localScale.x * fNewScale);
        // スケール変更前に使用するメッセージ
        if (messageReciever != null) messageReciever.SendMessage("OnBeforeScaling", cParam, SendMessageOptions.DontRequireReceiver);
        // The receiver may replace the target scale, so the factor is recomputed from whatever
        // value it returns.
        fNewScale = cParam.fScale / trans.localScale.x;
        trans.localScale = new Vector3(trans.localScale.x * fNewScale, trans.localScale.y * fNewScale, trans.localScale.z);
        {
            // Shifts the object so the pinch center stays in place; dividing by moveRate cancels
            // the multiplication Dragging applies.
            Vector3 posMove = new Vector3(center.x * (1.0f - fNewScale) * trans.localScale.x / moveRate, center.y * (1.0f - fNewScale) * trans.localScale.y / moveRate, 0.0f);
            Dragging(posMove);
        }
    }
    /** ドラッグ開始 */
    private void StartDrag()
    {
        // A null or empty layer name leaves the sorting layers as they are.
        if (draggingSortingLayerName != null && draggingSortingLayerName != string.Empty)
        {
            gameObject.SetSortingLayerNameChildAll(draggingSortingLayerName);
        }
        if (messageReciever != null) messageReciever.SendMessage("OnDragStart", gameObject.name, SendMessageOptions.DontRequireReceiver);
    }
    /** 動かす */
    private void Dragging(Vector3 vect)
    {
        var trans = moveObject != null ? moveObject.transform : transform;
        SlidingParam cParam = new SlidingParam(trans.position, trans.localPosition, gameObject.name, trans.localScale.x);
        // Offsets are added to the world position, not the local one.
        cParam.fMoveX = vect.x * moveRate;
        cParam.fMoveY = vect.y * moveRate;
        // 座標変更前に使用するメッセージ
        if (messageReciever != null) messageReciever.SendMessage("OnBeforeDragging", cParam, SendMessageOptions.DontRequireReceiver);
        trans.position = new Vector3(trans.position.x + cParam.fMoveX, trans.position.y + cParam.fMoveY, trans.position.z);
        if (messageReciever != null) messageReciever.SendMessage("OnDragging", gameObject.name, SendMessageOptions.DontRequireReceiver);
    }
    /** ドラッグ終了 */
    private void EndDrag()
    {
        if (normalSortingLayerName != null && normalSortingLayerName != string.Empty)
        {
            gameObject.SetSortingLayerNameChildAll(normalSortingLayerName);
        }
        if (messageReciever != null) messageReciever.SendMessage("OnDragEnd", gameObject.name, SendMessageOptions.DontRequireReceiver);
    }

    /** タッチ終了ハンドリング */
    public void OnTap(MouseManager_EventParam p)
    {
        if (isButton == false) return;
        if (messageReciever != null)
        {
            // Clears KTUIButton.szOnlyArrowedButton when it equals this object's name, before the
            // push is reported.
            if (KTUIButton.szOnlyArrowedButton != null && name == KTUIButton.szOnlyArrowedButton)
            {
                KTUIButton.szOnlyArrowedButton = null;
            }
            messageReciever.SendMessage("OnPushButton", gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }

    /** 長押しハンドリング */
    public void OnLongTouch(MouseManager_EventParam p)
    {
        if (isButton == false) return;
        if (messageReciever != null)
        {
            messageReciever.SendMessage("OnPushButtonLong", gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }

    /** タッチ開始ハンドリング */
    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
        // The push animation plays on mouse down even when isButton is false.
        if (isFlashOnPush == true)
        {
            gameObject.AddPushAnime(1, 1.0f);
        }
    }

    public bool isCreateCollider = true;// コライダーの作成有無
    public string normalSortingLayerName = "Default";// 通常時のソートレイヤー
    public string draggingSortingLayerName = "Default";// ドラッグ時のソートレイヤー
    /** 動かし倍率 */
    public float moveRate = 1.0f;
    public bool isFlashOnPush = true;
    /// <summary>
    /// When false, tap and long touch do nothing; dragging is unaffected.
    /// </summary>
    public bool isButton = true;
}
