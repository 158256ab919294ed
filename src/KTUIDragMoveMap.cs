/*
 * Pans and zooms a map from slide, pinch and mouse-wheel events, moving the transforms in
 * moveObject, or its own transform when that array is empty. Input handlers set a scroll velocity
 * and a multiplicative scale velocity. ProcessScale and ProcessScroll integrate these, keep the
 * view inside scrollRect, scaleRect and a radius around collision points, and turn overshoot into
 * short-lived offsets that spring back. OnUpdate keeps easing after input ends. RequestScale and
 * RequestCenter ease toward a set scale and center until a new drag or pinch cancels them, and
 * drag, tap and long-touch events are forwarded to messageReciever by SendMessage.
 */
using System.Collections;
using UnityEngine;

public partial class KTUIDragMoveMap : ExMonoBehaviour
{
    public bool isCreateCollider = true;
    public string normalSortingLayerName = "Default";
    public string draggingSortingLayerName = "Default";
    public float moveRateX = 1f;
    public float moveRateY = 1f;
    /// <summary>
    /// Current zoom, kept inside scaleRect by ProcessScale except while a requested scale is easing
    /// in.
    /// </summary>
    public float scale = 1f;
    /// <summary>
    /// Current map offset in the moved objects' local-position units, before the overshoot offset
    /// m_cScrollAdd is added.
    /// </summary>
    public Vector2 scroll = Vector2.zero;
    /// <summary>
    /// Map bounds in unscaled map units; ProcessScroll multiplies them by the displayed scale.
    /// OnAwake replaces this from MapSetting_MoveRect.
    /// </summary>
    public Rect scrollRect = new Rect(0.0f, 0.0f, 1f, 1f);

    /// <summary>
    /// Only read in OnAwake to derive screenRectSetup, so later changes to it have no effect on
    /// clamping.
    /// </summary>
    public Rect screenRect = new Rect(-3.2f, -4.8f, 3.2f, 9.6f);

    private Rect screenRectSetup = new Rect(-3.2f, -4.8f, 3.2f, 9.6f);

    /// <summary>
    /// Allowed scale range: x is the minimum and y is the maximum.
    /// </summary>
    public Vector2 scaleRect = new Vector2(1, 5f);

    /// <summary>
    /// Scroll velocity in units per second, applied by ProcessScroll and damped in OnUpdate while
    /// coasting.
    /// </summary>
    private Vector2 m_cScrollV = Vector2.zero;
    /// <summary>
    /// Overshoot added on top of the clamped scroll when displayed. It decays toward zero in
    /// OnUpdate, so a clamped move springs back, and it is held within ±0.3 per axis.
    /// </summary>
    private Vector2 m_cScrollAdd = Vector2.zero;
    /// <summary>
    /// Added after converting map units by ×100 in OnTap and GetCenterPos, and subtracted again in
    /// RequestCenter.
    /// </summary>
    public Vector2 tapPosOffset = Vector2.zero;
    /// <summary>
    /// When non-empty, these transforms are moved and scaled instead of this one. Element 0 also
    /// defines the space used for pinch and tap points.
    /// </summary>
    public GameObject[] moveObject;
    /// <summary>
    /// Receives OnDragStart, OnBeforeDragging, OnDragging, OnDragEnd, OnPushButton, OnTapDragMove2
    /// and OnPushButtonLong via SendMessage; may be null.
    /// </summary>
    public GameObject messageReciever;
    private string sortingLayerNameBackup;
    /// <summary>
    /// Replaced in OnAwake when the map setting returns a non-null list.
    /// </summary>
    public Vector3[] posMoveColl;
    /// <summary>
    /// Pinch or wheel point in the first move object's local space; the map point under it stays
    /// fixed while scaling.
    /// </summary>
    private Vector2 m_cScaleCenter = Vector2.zero;
    /// <summary>
    /// Scale velocity as a factor per second: 1 means no change, and 2 doubles the scale each
    /// second.
    /// </summary>
    private float m_fScaleV = 1f;
    /// <summary>
    /// Overshoot factor applied on top of scale when displayed. 1 means none; at the limits it is
    /// held between 0.95 and 1.1, and OnUpdate eases it back to 1.
    /// </summary>
    private float m_fScaleAdd = 1f;
    /// <summary>
    /// Set when a drag ends so OnUpdate keeps integrating and damping the leftover velocity.
    /// </summary>
    private bool m_isAutoScroll;
    private bool m_isAutoScale;
    /// <summary>
    /// Target scroll for RequestCenter; ProcessScroll eases toward it while m_isRequestScroll is
    /// set.
    /// </summary>
    private Vector2 m_requestScroll;
    private bool m_isRequestScroll;
    private bool m_isRequestScale;
    private float m_requestScale = 1f;

    private bool m_isDragging;
    private bool m_isScaling;
    /// <summary>
    /// Seconds since the last Scaling call; OnTap ignores taps until this reaches 0.5.
    /// </summary>
    private float m_fTime;

    /// <summary>
    /// Payload of OnTapDragMove2: this object's name, the point from the camera's GlobalPixel2Pos,
    /// and the map position (×100 plus offset).
    /// </summary>
    public class TapInfo
    {
        public string name;
        public Vector2 posScreen;
        public Vector2 pos;

        public TapInfo(string n, Vector2 g, Vector2 p)
        {
            this.name = n;
            this.posScreen = g;
            this.pos = p;
        }
    }

    /// <summary>
    /// Drag step sent with OnBeforeDragging. The receiver may change fMoveX and fMoveY, and
    /// Dragging uses the changed values.
    /// </summary>
    public class SlidingParam
    {
        public SlidingParam(Vector3 p, string n)
        {
            this.pos = p;
            this.name = n;
        }

        public float fMoveX;
        public float fMoveY;

        public Vector3 pos { get; private set; }

        public string name { get; private set; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        if (GameController.Instance != null)
        {
            CameraMain instance = CameraMain.Instance;
            // Widens the screen rect vertically by the camera's wyScreenAddRate while keeping it
            // centered. With the default rect and a rate of 0.4, yMin -4.8 becomes -5.0 and height
            // 9.6 becomes 10.0.
            this.screenRectSetup = new Rect(this.screenRect.xMin, this.screenRect.yMin - instance.wyScreenAddRate * 0.5f, this.screenRect.width, this.screenRect.height + instance.wyScreenAddRate);

            // Replaces the first move object with the map parent, so moveObject needs at least one
            // element here. The remaining objects are aligned to it in x and y and keep their own
            // z.
            this.moveObject[0] = GameController.Instance.objectMapParent;
            this.moveObject[0].SetActive(true);
            for (int i = 1; i < this.moveObject.Length; i++)
            {
                this.moveObject[i].transform.localPosition = new Vector3(this.moveObject[0].transform.localPosition.x, this.moveObject[0].transform.localPosition.y, this.moveObject[i].transform.localPosition.z);
            }
        }
        Vector3[] collVectorList = ConstData.Instance.mapSetting.GetCollVectorList();
        if (collVectorList != null)
        {
            posMoveColl = collVectorList;
        }
        MapSetting_MoveRect single = ConstData.Instance.mapSetting.GetSingle<MapSetting_MoveRect>();
        // Rect takes a position and a size, so minX/minY give the corner and sizeX/sizeY the
        // extent.
        scrollRect = new Rect(single.minX, single.minY, single.sizeX, single.sizeY);
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Runs scale, then scroll, once, so the initial state is clamped and applied to the
        // transforms before the first frame.
        if(isCreateCollider) CreateCollider();
        this.ProcessScale();
        this.ProcessScroll(true);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (this.m_isAutoScale || this.m_isRequestScale)
        {
            // Raising the factor to 1/(1+5·dt) pulls it toward 1 each frame. With m_fScaleV 4 and
            // dt 0.1, it becomes 4^(1/1.5) ≈ 2.52.
            this.m_fScaleV = Mathf.Pow(this.m_fScaleV, 1f / (1.0f + Time.deltaTime * 5f));

            this.ProcessScale();
        }
        if (this.m_isAutoScroll || this.m_isRequestScroll)
        {
            // Keeps 0.0001 of the velocity per second; at 60 fps each frame keeps about 86%.
            this.m_cScrollV *= Mathf.Pow(0.0001f, Time.deltaTime);
            this.ProcessScroll(true);
        }
        // The overshoot decays faster (10⁻⁶ per second, about 79% kept per frame at 60 fps), and
        // m_fScaleAdd approaches 1 at rate 30. Both decay even when nothing else moves, but the
        // transforms only pick this up the next time ProcessScale or ProcessScroll runs.
        this.m_cScrollAdd *= Mathf.Pow(1.0E-06f, Time.deltaTime);
        this.m_fScaleAdd = Mathf.Pow(this.m_fScaleAdd, 1f / (1f + Time.deltaTime * 30f));

        m_fTime += GameMath.DeltaTime();
    }

    /// <summary>
    /// Returns true only when no drag or pinch is active, any request is within 0.1 of its target,
    /// and velocities and overshoot are small. For the factors, log2 measures distance from 1:
    /// anything between 0.5 and 2 counts as still, so m_fScaleV 1.5 (log2 ≈ 0.58) passes.
    /// </summary>
    public bool isStopped()
    {
        if (m_isDragging || m_isScaling)
        {
            return false;
        }

        if (m_isRequestScale && Mathf.Abs(scale - m_requestScale) > 0.1f)
        {
            return false;
        }

        if (m_isRequestScroll)
        {
            if ((scroll - m_requestScroll).magnitude > 0.1f)
            {
                return false;
            }
        }

        if (m_cScrollV.magnitude > 1f)
        {
            return false;
        }
        if (m_cScrollAdd.magnitude > 1f)
        {
            return false;
        }

        if (Mathf.Abs(Mathf.Log(m_fScaleV, 2f)) > 1f)
        {
            return false;
        }
        if (Mathf.Abs(Mathf.Log(m_fScaleAdd, 2f)) > 1f)
        {
            return false;
        }

        return true;
    }

    private void ProcessScale()
    {
        float fScaleOld = this.scale;
        float fScaleNew = this.scale;

        if (m_isRequestScale)
        {
            // Exponential ease: the fraction 1 − 0.001^dt closes 99.9% of the gap per second,
            // about 11% per frame at 60 fps, and the last 0.01 is snapped.
            float ratio = 1f - Mathf.Pow(0.001f, Time.deltaTime);

            scale += (m_requestScale - scale) * ratio;
            if (Mathf.Abs(scale - m_requestScale) < 0.01f)
            {
                scale = m_requestScale;
            }

            // A requested scale cancels coasting and overshoot. fScaleNew stays at the old value
            // here, so the pivot shift below leaves scroll unchanged, and this branch does not
            // clamp to scaleRect.
            this.m_isAutoScale = false;
            this.m_fScaleAdd = 1f;
            this.m_fScaleV = 1f;
        }
        else
        {
            // Integrates the scale velocity: with m_fScaleV 8 and dt 1/3 s, the scale doubles.
            this.scale *= Mathf.Pow(this.m_fScaleV, Time.deltaTime);
            float fDecay = Mathf.Pow(0.5f, Time.deltaTime);
            if (this.scale < this.scaleRect.x)
            {
                // Past the minimum, the excess becomes a visual squeeze. Scale 0.9 against a
                // minimum of 1 multiplies m_fScaleAdd by 0.9, which is floored at 0.95. Scale
                // itself is set to the minimum, and the velocity's exponent is halved per second.
                this.m_fScaleAdd *= this.scale / this.scaleRect.x;
                if (this.m_fScaleAdd < 0.95f)
                {
                    this.m_fScaleAdd = 0.95f;
                }
                this.m_fScaleV = Mathf.Pow(this.m_fScaleV, fDecay);
                this.scale = this.scaleRect.x;
            }
            else if (this.scale > this.scaleRect.y)
            {
                // Same handling at the maximum, with the stretch capped at 1.1.
                this.m_fScaleAdd *= this.scale / this.scaleRect.y;
                if (this.m_fScaleAdd > 1.1f)
                {
                    this.m_fScaleAdd = 1.1f;
                }
                this.m_fScaleV = Mathf.Pow(this.m_fScaleV, fDecay);
                this.scale = this.scaleRect.y;
            }
            fScaleNew = this.scale;
        }

        // Shifts scroll so the point under m_cScaleCenter stays fixed as scale goes from fScaleOld to
        // fScaleNew; with no change the ratio is 1 and nothing moves.
        this.scroll += new Vector2(this.m_cScaleCenter.x * (1f - fScaleNew / fScaleOld) * this.scale, this.m_cScaleCenter.y * (1f - fScaleNew / fScaleOld) * this.scale);
        // Passing false re-clamps and re-applies the position for the new scale without adding the
        // scroll velocity.
        this.ProcessScroll(false);
        foreach (Transform moveTrans in this.GetMoveObjects())
        {
            // The displayed scale is scale times the overshoot factor; z scale stays 1.
            moveTrans.localScale = new Vector3(this.scale * this.m_fScaleAdd, this.scale * this.m_fScaleAdd, 1f);
        }
    }

    private void ProcessScroll(bool isUpdateScroll = true)
    {
        if (m_isRequestScroll)
        {
            if (isUpdateScroll)
            {
                // Same ease as a requested scale: about 11% of the remaining gap per frame at 60
                // fps, snapped within 0.001. Requested scrolls skip the bounds and collision
                // clamps below.
                float ratio=1.0f - Mathf.Pow(0.001f, Time.deltaTime);

                scroll.x += (m_requestScroll.x - scroll.x) * ratio;
                scroll.y += (m_requestScroll.y - scroll.y) * ratio;

                Vector2 dir = scroll - m_requestScroll;
                if (dir.magnitude < 0.001f)
                {
                    scroll = m_requestScroll;
                }
            }

            // While a request is active, coasting and overshoot are cleared even when
            // isUpdateScroll is false.
            this.m_isAutoScroll = false;
            this.m_cScrollAdd = Vector2.zero;
            this.m_cScrollV = Vector2.zero;
        }
        else
        {
            if (isUpdateScroll) this.scroll += this.m_cScrollV * Time.deltaTime;

            // Per-second factor of 0.01, used to damp the velocity on an axis that hit a bound.
            float transRate = Mathf.Pow(0.01f, Time.deltaTime);

            float X = this.scroll.x;
            float Y = this.scroll.y;

            // When the scaled map is narrower than the screen, it is centered. Otherwise the
            // screen edge -X + xMin may not pass the scaled map edge: at scale 1, with map xMin
            // -5, screen xMin -3.2 and X 6, the edge is -9.2 < -5, so X becomes 5 − 3.2 = 1.8.
            if (this.scrollRect.width * this.scale * this.m_fScaleAdd < this.screenRectSetup.width)
            {
                X = -this.scrollRect.center.x * this.scale * this.m_fScaleAdd;
            }
            else if (-X + this.screenRectSetup.xMin < this.scrollRect.xMin * this.scale * this.m_fScaleAdd)
            {
                X = -this.scrollRect.xMin * this.scale * this.m_fScaleAdd + this.screenRectSetup.xMin;
            }
            else if (-X + this.screenRectSetup.xMax > this.scrollRect.xMax * this.scale * this.m_fScaleAdd)
            {
                X = -this.scrollRect.xMax * this.scale * this.m_fScaleAdd + this.screenRectSetup.xMax;
            }

            // Same rules for the vertical axis.
            if (this.scrollRect.height * this.scale * this.m_fScaleAdd < this.screenRectSetup.height)
            {
                Y = -this.scrollRect.center.y * this.scale * this.m_fScaleAdd;
            }
            else if (-Y + this.screenRectSetup.yMin < this.scrollRect.yMin * this.scale * this.m_fScaleAdd)
            {
                Y = -this.scrollRect.yMin * this.scale * this.m_fScaleAdd + this.screenRectSetup.yMin;
            }
            else if (-Y + this.screenRectSetup.yMax > this.scrollRect.yMax * this.scale * this.m_fScaleAdd)
            {
                Y = -this.scrollRect.yMax * this.scale * this.m_fScaleAdd + this.screenRectSetup.yMax;
            }

            Vector3 coll;
            float raw;
            // dis is compared with raw + 1.5, floored at 0. If dis is larger, X and Y are pulled
            // onto the circle of that radius around coll, keeping their direction from it.
            float dis = GetNearScrollPoint(X, Y, out coll, out raw);
            raw += 1.5f;
            if (raw < 0f)
            {
                raw = 0f;
            }
            if (dis > raw)
            {
                float fDirX = X - coll.x;
                float fDirY = Y - coll.y;
                float fLength = Mathf.Sqrt(fDirX * fDirX + fDirY * fDirY);
                if (fLength > 1E-05f)
                {
                    fDirX /= fLength;
                    fDirY /= fLength;
                }
                X = coll.x + fDirX * raw;
                Y = coll.y + fDirY * raw;
            }

            // The amount removed by clamping moves into m_cScrollAdd, so the display stays put
            // this frame and then springs back as OnUpdate decays it. For example, scroll.x 2.0
            // clamped to 1.8 adds 0.2, and the velocity on that axis is also damped.
            if (Mathf.Abs(this.scroll.x - X) > 0.001f)
            {
                this.m_cScrollAdd.x = this.m_cScrollAdd.x + (this.scroll.x - X);
                this.m_cScrollV.x *= transRate;
                this.scroll.x = X;
            }

            if (Mathf.Abs(this.scroll.y - Y) > 0.001f)
            {
                this.m_cScrollAdd.y = this.m_cScrollAdd.y + (this.scroll.y - Y);
                this.m_cScrollV.y *= transRate;
                this.scroll.y = Y;
            }

            // Overshoot beyond 0.3 is capped and the velocity on that axis is stopped.
            if (Mathf.Abs(m_cScrollAdd.x) > 0.3f)
            {
                m_cScrollAdd.x = Mathf.Sign(m_cScrollAdd.x) * 0.3f;
                m_cScrollV.x = 0.0f;
            }
            if (Mathf.Abs(m_cScrollAdd.y) > 0.3f)
            {
                m_cScrollAdd.y = Mathf.Sign(m_cScrollAdd.y) * 0.3f;
                m_cScrollV.y = 0.0f;
            }
        }
        Vector3 boundary = this.scroll + m_cScrollAdd;
        // mapSwitcher receives the displayed position and scale by reference. Any change it makes
        // is folded back into scroll, while m_cScrollAdd is kept. Requires
        // GameController.Instance.
        GameController.Instance.mapSwitcher.Set(ref boundary, this.scale * this.m_fScaleAdd);
        this.scroll = new Vector2(boundary.x - m_cScrollAdd.x, boundary.y - m_cScrollAdd.y);

        foreach (Transform moveTrans in this.GetMoveObjects())
        {
            // The pivot term m_cScaleCenter·(1 − m_fScaleAdd)·scale keeps the overshoot squeeze or
            // stretch centered on the pinch point; each object's own z is kept.
            moveTrans.localPosition = new Vector3(this.scroll.x + m_cScrollAdd.x, this.scroll.y + m_cScrollAdd.y, moveTrans.localPosition.z) +
                                      new Vector3(this.m_cScaleCenter.x * (1f - this.m_fScaleAdd) * this.scale, this.m_cScaleCenter.y * (1f - this.m_fScaleAdd) * this.scale, 0f);
        }
    }

    /// <summary>
    /// Yields each non-null entry of moveObject. Only a null or empty array falls back to this
    /// object's transform.
    /// </summary>
    private IEnumerable GetMoveObjects()
    {
        if (this.moveObject != null && this.moveObject.Length > 0)
        {
            for (int i = 0; i < this.moveObject.Length; i++)
            {
                if (this.moveObject[i] != null)
                {
                    yield return this.moveObject[i].transform;
                }
            }
        }
        else
        {
            yield return base.transform;
        }
        yield break;
    }

    public void OnStartMultiTouch(MouseManager_EventParam_MultiTouch p)
    {
        this.StartDrag();
        this.StartScale();
    }
    public void OnMultiTouching(MouseManager_EventParam_MultiTouch p)
    {
        this.Dragging(p.vect);
        // Scales only with exactly two touches. p.posGlobal is converted into the first move
        // object's local space, and the center is zero when no camera is found.
        if (p.pointDevices.Length == 2)
        {
            Transform t = base.transform;
            Camera cam;
            if (this.moveObject != null && this.moveObject.Length > 0)
            {
                cam = this.moveObject[0].GetCamera();
                t = this.moveObject[0].transform;
            }
            else
            {
                cam = this.gameObject.GetCamera();
            }
            Vector3 center = Vector3.zero;
            if (cam != null)
            {
                center = t.InverseTransformPoint(cam.GlobalPixel2Pos(p.posGlobal));
            }

            this.Scaling(center, p.length);
        }
        p.device.ResetMultiTouchMove();
    }
    public void OnEndMultiTouch(MouseManager_EventParam_MultiTouch p)
    {
        this.EndDrag();
        this.EndScale();
    }
    public void OnSliding(MouseManager_EventParam p)
    {
        this.Dragging(p.vectDrag);
        p.device.ResetMove();
    }
    public void OnSlideStart(MouseManager_EventParam p)
    {
        this.StartDrag();
    }
    public void OnMouseWheel(MouseManager_EventParamDirect p)
    {
        this.StartScale();
        Transform t = base.transform;
        Camera cam;
        if (this.moveObject != null && this.moveObject.Length > 0)
        {
            cam = this.moveObject[0].GetCamera();
            t = this.moveObject[0].transform;
        }
        else
        {
            cam = this.gameObject.GetCamera();
        }
        Vector3 center = Vector3.zero;
        if (cam != null)
        {
            Vector3 pos = gameObject.GetCamera().GlobalPixel2Pos(p.posGlobal);
            Vector3 posLocal = this.gameObject.transform.InverseTransformPoint(pos);
            center = t.InverseTransformPoint(posLocal);

            center = t.InverseTransformPoint(cam.GlobalPixel2Pos(p.posGlobal));
        }

        // Scaling treats the step as 1/60 s, giving a rate of 1.5^(fParam·60) per second. The
        // ProcessScale calls apply it over the real frame time, and EndScale then lets it coast.
        this.Scaling(center, p.fParam * 1f, 0.016666668f);
        this.ProcessScale();
        this.EndScale();
    }
    public void OnSlideEnd(MouseManager_EventParam p)
    {
        this.EndDrag();
    }

    private void StartScale()
    {
        // Programmatic targets are dropped as soon as the user pinches or turns the wheel.
        m_isRequestScale = false;
        m_isRequestScroll = false;
        m_isScaling = true;
    }
    private void Scaling(Vector3 center, float fMove, float deltaTime = -1f)
    {
        if(deltaTime <= 0f) deltaTime = Time.deltaTime;
        // Picks the per-second factor that scales by 1.5^fMove over deltaTime. fMove 1 and dt 0.02
        // give 1.5^50, and ProcessScale's V^dt brings back 1.5.
        this.m_fScaleV = Mathf.Pow(Mathf.Pow(1.5f, fMove), 1f / deltaTime);
        this.m_cScaleCenter = center;
        this.ProcessScale();
        // Resets the tap guard, so taps within 0.5 s of scaling are ignored.
        this.m_fTime = 0f;
    }
    private void EndScale()
    {
        // The square root halves the remaining log-rate before coasting; OnUpdate then decays it
        // further.
        this.m_fScaleV = Mathf.Pow(this.m_fScaleV, 0.5f);
        this.m_isAutoScale = true;
        m_isScaling = false;
    }

    private void StartDrag()
    {
        m_isRequestScale = false;
        m_isRequestScroll = false;
        // A null or empty layer name leaves the sorting layers unchanged.
        if (this.draggingSortingLayerName != null && this.draggingSortingLayerName != string.Empty)
        {
            this.gameObject.SetSortingLayerNameChildAll(this.draggingSortingLayerName);
        }
        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnDragStart", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }

        m_isDragging = true;
    }
    private void Dragging(Vector3 vect)
    {
        Transform t = base.transform;

        if (this.moveObject != null && this.moveObject.Length > 0)
        {
            t = this.moveObject[0].transform;
        }

        KTUIDragMoveMap.SlidingParam slidingParam = new KTUIDragMoveMap.SlidingParam(t.position, this.gameObject.name);

        slidingParam.fMoveX = vect.x * this.moveRateX * this.scale;
        slidingParam.fMoveY = vect.y * this.moveRateY * this.scale;

        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnBeforeDragging", slidingParam, SendMessageOptions.DontRequireReceiver);
        }

        vect.x = slidingParam.fMoveX;
        vect.y = slidingParam.fMoveY;

        // Dividing by scale cancels the zoom factor added above. Unless the receiver edits the
        // values, the velocity makes this frame's ProcessScroll move vect·moveRate·GetScaleBase().
        this.m_cScrollV = vect / this.scale * this.GetScaleBase() / Time.deltaTime;
        this.ProcessScroll(true);
        this.m_isAutoScroll = false;

        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnDragging", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }
    private void EndDrag()
    {
        if (this.normalSortingLayerName != null && this.normalSortingLayerName != string.Empty)
        {
            this.gameObject.SetSortingLayerNameChildAll(this.normalSortingLayerName);
        }
        // Half of the last drag velocity carries on as a fling, damped in OnUpdate.
        this.m_cScrollV /= 2f;
        this.m_isAutoScroll = true;

        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnDragEnd", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }

        m_isDragging = false;
    }

    public void OnTap(MouseManager_EventParam p)
    {
        if (m_fTime < 0.5f)
        {
            return;
        }

        Transform t = base.transform;
        if (this.moveObject != null && this.moveObject.Length > 0)
        {
            t = this.moveObject[0].transform;
        }

        Vector3 tap = Vector3.zero;
        Vector3 pos = this.gameObject.GetCamera().GlobalPixel2Pos(p.posGlobal);
        tap = t.InverseTransformPoint(pos);

        Vector3 tapPos = pos;

        // Converts the tap from the first move object's local units to a map position: ×100 plus
        // tapPosOffset.
        float posX = tap.x * 100.0f + tapPosOffset.x;
        float posY = tap.y * 100.0f + tapPosOffset.y;

        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnPushButton", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
            this.messageReciever.SendMessage("OnTapDragMove2", new KTUIDragMoveMap.TapInfo(this.gameObject.name, tapPos, new Vector2(posX, posY)), SendMessageOptions.DontRequireReceiver);
        }
    }

    public Vector2 GetCenterPos()
    {
        // Inverse of RequestCenter. Scroll (-1, 0) at scale 2 with zero offset gives (50, 25), and
        // RequestCenter((50, 25)) at requested scale 2 gives back (-1, 0).
        float posX = -this.scroll.x / this.scale * 100.0f + this.tapPosOffset.x;
        float posY = (0.5f - this.scroll.y) / this.scale * 100.0f + this.tapPosOffset.y;
        return new Vector2(posX, posY);
    }

    public void RequestScale(float scaleRequest)
    {
        m_isRequestScale = true;
        m_requestScale = scaleRequest;
    }

    public void RequestCenter(Vector2 centerRequest, bool bNow = false)
    {
        m_isRequestScroll = true;
        // Uses m_requestScale, so RequestScale must be called first when the scale changes too.
        // bNow advances one eased step, not a jump.
        m_requestScroll.x = -(centerRequest.x - tapPosOffset.x) * 0.01f * m_requestScale;
        m_requestScroll.y = 0.5f - (centerRequest.y - tapPosOffset.y) * 0.01f * m_requestScale;
        if (bNow)
        {
            ProcessScroll();
        }
    }

    public void RequestCenter(Vector2 centerRequest, float scaleRequest, bool isImmediate=false)
    {
        RequestScale(scaleRequest);
        RequestCenter(centerRequest, false);

        // Jumps scroll and scale straight to the targets. The transforms update on the next
        // ProcessScale or ProcessScroll, and the request flags stay set until a drag or pinch
        // clears them.
        if (isImmediate)
        {
            scroll.x = m_requestScroll.x;
            scroll.y = m_requestScroll.y;
            scale = m_requestScale;
        }
    }

    public void OnLongTouch(MouseManager_EventParam p)
    {
        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnPushButtonLong", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Returns the reciprocal of the larger of this transform's x and y scale: (2, 4) gives 0.25.
    /// </summary>
    private float GetScaleBase()
    {
        Vector3 localScale = base.transform.localScale;
        if (localScale.x < base.transform.localScale.y)
        {
            return 1f / base.transform.localScale.y;
        }
        return 1f / base.transform.localScale.x;
    }
}
