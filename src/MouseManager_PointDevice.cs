/*
 * Tracks one pointer from press to release and turns its movement into events for the object it
 * pressed: mouse enter and exit, slide start, sliding and slide end, tap, flick, long touch and
 * mouse up. Init fixes the start point, and StartPrimary runs OnPush to read the target's process
 * type and arm the tap timer. MoveTo updates hover, slide and a capped velocity, and Release or
 * FinishPrimary ends the press through OnRelease. The start and current points and the tap, flick
 * and slide flags are shared state that these steps read and reset, and events are sent while the
 * device is primary and holds a target.
 */
using UnityEngine;

public class MouseManager_PointDevice : ExMonoBehaviour
{
    /// <summary>
    /// World position at the previous MoveTo, and the velocity derived from it, which Release hands
    /// to the trail effect.
    /// </summary>
    public Vector3	posMouseTracePrev;
    public Vector3	velocityMouseTrace;

	public CameraBase		parentCamera;
	public MouseManager_InputPlane	parentScript;
	public GameObject		objMouseDown;
	bool					isMouseOver;
	
	float					fProcessParam;
	
	/// <summary>
	/// Press and current points in global pixels. ResetMove moves touchStartPos up to touchEndPos,
	/// so distances are measured from the last reset.
	/// </summary>
	Vector3					touchStartPos;
	public Vector3			touchEndPos;

    public bool isPrimary;
    bool                    isFlick;
    bool                    isTap;
    bool                    isSlide;
    bool					isResetMove;
	
	Vector3 touchVector {
		get{
			return new Vector3 (touchEndPos.x-touchStartPos.x, touchEndPos.y-touchStartPos.y, touchEndPos.z-touchStartPos.z);
		}
	}
    /// <summary>
    /// posDown and posNow scale the pixel x and y by the manager's fMousePos2Pos factor and keep z.
    /// posVector is their difference.
    /// </summary>
    Vector3 posDown
    {
        get
        {
            return new Vector3(touchStartPos.x * MouseManager.Instance.fMousePos2Pos, touchStartPos.y * MouseManager.Instance.fMousePos2Pos, touchStartPos.z);
        }
    }
    Vector3 posNow
    {
        get
        {
            return new Vector3(touchEndPos.x * MouseManager.Instance.fMousePos2Pos, touchEndPos.y * MouseManager.Instance.fMousePos2Pos, touchEndPos.z);
        }
    }
    public Vector3 posVector
    {
        get
        {
            Vector3 pDwon = posDown;
            Vector3 pNow = posNow;

            return new Vector3(pNow.x - pDwon.x, pNow.y - pDwon.y, pNow.z - pDwon.z);
        }
    }
	
	protected override void OnStart()
	{
	    base.OnStart();
	}
	
	/// <summary>
	/// Sets the pressed target and both points to p, places the device at p converted to world
	/// space, and clears the velocity. Call it before StartPrimary or MoveTo.
	/// </summary>
	public void Init(CameraBase cameraBase, MouseManager_InputPlane parent, GameObject objHit, Vector3 p)
	{
        parentCamera = cameraBase;
		parentScript = parent;
		objMouseDown = objHit;
		isMouseOver = false;
		touchStartPos = p.Duplicate();
		touchEndPos = p.Duplicate();
        Vector3 v = parentCamera.GlobalPixel2Pos(p);
        posMouseTracePrev = v;
        velocityMouseTrace = Vector3.zero;
        transform.position = v;
	}
	
    /// <summary>
    /// Marks the device primary and runs OnPush, which sends MouseDown only when isFirst is true.
    /// </summary>
    public void StartPrimary(bool isFirst = true)
    {
        isPrimary = true;

        OnPush(isFirst);
    }
    /// <summary>
    /// Ends a primary press as a cancel. Any slide end is sent and each enabled script gets MouseUp
    /// with false, but no tap or flick is sent.
    /// </summary>
    public void FinishPrimary()
    {
        if (isPrimary)
        {
            isTap = isFlick = false;

            OnRelease(true);

            isPrimary = false;

        }
    }
	
	/// <summary>
	/// Handles a pointer move in global pixels. It re-anchors after a push that was not the first,
	/// updates hover and slide state for a primary device with a target, and then updates the
	/// velocity and world position for every device.
	/// </summary>
	public void MoveTo( Vector3 point )
	{
		touchEndPos = point.Duplicate();
		
		// 押下時位置へのリセット
		if( isResetMove ) {
			ResetMove();
			isResetMove = false;
		}
			
        if (objMouseDown != null)
        {
            bool mouseOver = false;
            if (isPrimary)
            {
            	Camera cam = objMouseDown.GetCamera();
            	if( cam != null )
            	{
            		if( cam.IsInsideGlobalPixel( point ) )
            		{
                        MouseCollider mc = objMouseDown.GetComponent<MouseCollider>();
                        if (mc != null)
                        {
                            // The point goes to world space and then into the target's local
                            // space, and the camera position is added back. The result is tested
                            // against the rectangle of the MouseCollider, or of a BoxCollider when
                            // there is none. Only x and y are tested, edges included.
                            Vector3 localPoint = objMouseDown.transform.InverseTransformPoint(cam.GlobalPixel2Pos(point));
                            localPoint += cam.transform.position;
                            if (localPoint.x >= mc.center.x - mc.size.x * 0.5f && localPoint.x <= mc.center.x + mc.size.x * 0.5f
                                && localPoint.y >= mc.center.y - mc.size.y * 0.5f && localPoint.y <= mc.center.y + mc.size.y * 0.5f)
                            {
                                mouseOver = true;
                            }
                        }
                        else
                        {
                            BoxCollider bc = objMouseDown.GetComponent<BoxCollider>();
                            if (bc != null)
                            {
                                Vector3 localPoint = objMouseDown.transform.InverseTransformPoint(cam.GlobalPixel2Pos(point));
                                localPoint += cam.transform.position;
                                if (localPoint.x >= bc.center.x - bc.size.x * 0.5f && localPoint.x <= bc.center.x + bc.size.x * 0.5f
                                    && localPoint.y >= bc.center.y - bc.size.y * 0.5f && localPoint.y <= bc.center.y + bc.size.y * 0.5f)
                                {
                                    mouseOver = true;
                                }
                            }
                        }
            		}
            	}
                // Enter and Exit go to every ExMonoBehaviour on the target, and only when the
                // hover state changes.
                if (isMouseOver != mouseOver)
                {
                    isMouseOver = mouseOver;
                    ExMonoBehaviour[] scripts = objMouseDown.GetComponents<ExMonoBehaviour>();
                    if (scripts != null)
                    {
                        for (int i = 0; i < scripts.Length; ++i)
                        {
                            if (isMouseOver)
                            {
                                scripts[i].OnMouseEvent_MouseEnter(new MouseManager_EventParam(this));
                            }
                            else
                            {
                                scripts[i].OnMouseEvent_MouseExit(new MouseManager_EventParam(this));
                            }
                        }
                    }
                }

                // スライド
                if (IsMovePos(touchStartPos, touchEndPos))
                {
                    // Once the pointer moves past the slide threshold from the start point, the
                    // press is no longer a tap. A slide starts unless a flick is still pending and
                    // the type lacks SlideInFlick.
                    isTap = false;
                    if (!isFlick || mouseProcessType.IsSet(MouseProcessType.SlideInFlick))
                    {
                        StartSlide();
                    }
                }
                if (isSlide)
                {
                    if (objMouseDown != null)
                    {
                        objMouseDown.SendMessage("OnSliding", new MouseManager_EventParam(this), SendMessageOptions.DontRequireReceiver);
                    }
                }

                // オート終了判定
                if (mouseProcessType.IsSet(MouseProcessType.AutoSlide) && IsMovePos(touchStartPos, touchEndPos, fProcessParam * MouseManager.Instance.autoSlideLength))
                {
                    // With AutoSlide, moving past the threshold times autoSlideLength ends the
                    // slide automatically and drops the target, so later moves and the release
                    // send it nothing. The pending FlickOff is cancelled as well.
                    objMouseDown.SendMessage("OnSlideEnd", new MouseManager_EventParam(this, true), SendMessageOptions.DontRequireReceiver);
                    CancelInvoke("FlickOff");
                    objMouseDown = null;
                }
            }
		}

        // Velocity is the world-space step per second. A near-zero frame time counts as 1 so the
        // division stays finite. Example: a 0.5 step in 0.02 s gives speed 25, which is scaled
        // down to the cap of 10 with the direction kept.
        Vector3 v = parentCamera.GlobalPixel2Pos(point);
        v.z = 1f;
        float deltaTime = Time.deltaTime;
        if (deltaTime < 0.0001f)
            deltaTime = 1f;
        velocityMouseTrace = (v - posMouseTracePrev) / deltaTime;

        const float autoSlideDistanceMaxSpeed = 10f;
        if (velocityMouseTrace.magnitude > autoSlideDistanceMaxSpeed)
        {
            velocityMouseTrace *= autoSlideDistanceMaxSpeed / velocityMouseTrace.magnitude;
        }
        posMouseTracePrev = v;
        transform.position = v;
    }
	
	public void Cancel()
	{
		Release(true);
	}
	
	/// <summary>
	/// Ends the press, drops the target, and hands the trace velocity to the EffectShuriken on this
	/// object before stopping it with auto delete. That component must be present, or GetComponent
	/// returns null and these calls throw.
	/// </summary>
	public void Release( bool isCancel = false )
	{
        OnRelease( isCancel );
		objMouseDown = null;
        gameObject.GetComponent<EffectShuriken>().isAutoDelete = true;
        gameObject.GetComponent<EffectShuriken>().isDestroyImmediate = true;
        gameObject.GetComponent<EffectShuriken>().SetVelocity(velocityMouseTrace);
        gameObject.GetComponent<EffectShuriken>().Stop();
	}
	
	/// <summary>
	/// Unit vector from the start point to the current point, in pixels. Vector3.Normalize gives
	/// zero when the pointer has not moved.
	/// </summary>
	public Vector3 GetDirection()
	{
		Vector3 v = touchVector;
	    v.Normalize();
	    return v;
	}
    public Vector3 GetDirection(int nDivide, float fAngleOffset = 0)
    {
		Vector3 v = touchVector;
	    v.Normalize();
	    return v;
	}


    /// <summary>
    /// Splits the circle into nDivide sectors centred on directions measured clockwise from up
    /// (+y), shifted by fAngleOffset degrees, and returns the sector index. An nDivide of 0 or less
    /// returns −1. Example with nDivide 4 and offset 0: up maps to 0, right to 1, down to 2 and
    /// left to 3. Left is −π/2; adding half a step (π/4) gives −π/4, which wraps to 7π/4, and 7π/4
    /// ÷ π/2 = 3.
    /// </summary>
    public int GetAngleID(int nDivide, float fAngleOffset = 0)
    {
        Vector3 v = GetDirection();
        float deg = Mathf.Atan2(v.x, v.y);
        if (nDivide > 0)
        {
            fAngleOffset *= Mathf.Deg2Rad;

            float step = (Mathf.PI * 2) / nDivide;
            // Adding half a step centres each sector on its direction, and the loop below wraps
            // negative angles into 0..2π.
            float ang = deg + step * 0.5f - fAngleOffset;

            while (ang < 0)
            {
                ang += (Mathf.PI * 2);
            }

            return (int)(ang / step);
        }

        return -1;
    }

	/// <summary>
	/// With nDivide &gt; 0, returns the snapped sector direction in degrees, wrapped to −180..180
	/// by DeltaAngle. For example, left with 4 sectors gives 270, reported as −90. Otherwise it
	/// returns the raw Atan2 angle in radians.
	/// </summary>
	public float GetAngle (int nDivide = 0, float fAngleOffset = 0) {
        if (nDivide > 0)
        {
            float step = (Mathf.PI * 2) / nDivide;
            return Mathf.DeltaAngle(0, (step * GetAngleID(nDivide, fAngleOffset) + fAngleOffset * Mathf.Deg2Rad) * Mathf.Rad2Deg);
        }

	    Vector3 v = GetDirection();
		return Mathf.Atan2(v.x, v.y);
	}

    public void ResetMove()
    {
		touchStartPos = touchEndPos;
    }
    /// <summary>
    /// OnSlideStart is sent only on the first call of a slide; later calls just keep the flags. A
    /// pending flick is dropped unless the type allows SlideInFlick.
    /// </summary>
    public void StartSlide()
    {
        if (objMouseDown != null)
        {
            if (!isSlide)
            {
                objMouseDown.SendMessage("OnSlideStart", new MouseManager_EventParam(this), SendMessageOptions.DontRequireReceiver);
            }
            isSlide = true;
            isTap = false;
            if (!mouseProcessType.IsSet(MouseProcessType.SlideInFlick))
            {
                isFlick = false;
            }
        }
    }
	/// <summary>
	/// Runs tapTime after a primary push. A press still counted as a tap with LongTouch set gets
	/// OnLongTouch and is then cancelled, which sends MouseUp with false. Afterwards tap and flick
	/// end and the device enters slide mode, sending OnSlideStart if a target is still held.
	/// </summary>
	void FlickOff()
	{
        if (isTap && mouseProcessType.IsSet(MouseProcessType.LongTouch) && !isSlide)
        {
            if (isPrimary && objMouseDown != null)
            {
                objMouseDown.SendMessage("OnLongTouch", new MouseManager_EventParam(this), SendMessageOptions.DontRequireReceiver);
            }
            OnCancel();
        }
        isTap = isFlick = false;

        StartSlide();
	}
	
	/// <summary>
	/// The threshold is SCREEN_LENGTH_MAX × slideLimitSP percent × fRate, compared with the pixel
	/// distance in x and y. Example: 1000 and 2 give 20 pixels, or 60 with fRate 3.
	/// </summary>
	bool IsMovePos(Vector3 from, Vector3 to, float fRate = 1)
	{
	    float x = to.x - from.x;
	    float y = to.y - from.y;
        float sell = MouseManager.Instance.slideLimitSP;
		if( Mathf.Sqrt( x*x + y*y ) >= MouseManager.Instance.SCREEN_LENGTH_MAX * sell * 0.01f * fRate )
			return true;
		return false;
	}

	/// <summary>
	/// Reads the process type from each enabled ExMonoBehaviour on the target. Every script with a
	/// type other than None re-arms the state, so the last one sets the type, and MouseDown goes to
	/// each such script.
	/// </summary>
	void OnPush( bool isFirst = true )
	{
        if (objMouseDown != null)
        {
            ExMonoBehaviour[] scripts = objMouseDown.GetComponents<ExMonoBehaviour>();
            if (scripts != null)
            {
                for (int i = 0; i < scripts.Length; ++i)
                {
                    if (scripts[i].IsDisableKey())
                    {
                        continue;
                    }
 
                    MouseProcessType type = scripts[i].GetMouseProcessType();
                    if (type != MouseProcessType.None)
                    {
                        mouseProcessType = type;
                        fProcessParam = 1;
                        CancelInvoke("FlickOff");
                        ResetMove();
                        if (isPrimary)
                        {
                            isFlick = ((type & MouseProcessType.Flick) != 0) ? true : false;
                            isTap = true;
                            isSlide = false;
                            // FlickOff fires after tapTime unless a release or a new push cancels
                            // it first.
                            Invoke("FlickOff", MouseManager.Instance.tapTime );
                            if (isFirst)
                            {
                                scripts[i].OnMouseEvent_MouseDown(new MouseManager_EventParam(this));
                            }
                            else
                            {
                                // A push that is not the first skips MouseDown and instead makes
                                // the next MoveTo re-anchor the start point.
                                isResetMove = true;
                            }
                        }
                        else
                        {
                            // A non-primary device keeps the type but tracks no tap, flick, slide
                            // or hover.
                            isFlick = isTap = isSlide = false;
                            isMouseOver = false;
                        }
                    }
                }
            }
        }
	}

    /// <summary>
    /// Drops the target without sending any release events.
    /// </summary>
    public void CancelObject()
    {
        objMouseDown = null;
    }
    
    void OnCancel()
    {
        OnRelease( true );
    }

    /// <summary>
    /// Events are sent only for a primary device with a target, but the flags are cleared in every
    /// case.
    /// </summary>
    void OnRelease(bool isCancel = false)
    {
        CancelInvoke("FlickOff");

        if (objMouseDown != null && isPrimary)
        {
            if (isSlide)
            {
                // A slide counts as auto-ended only on a normal release that moved past the
                // threshold, scaled by autoSlideLength when AutoSlide is set. A cancel always
                // reports false.
                bool isAutoEnd = false;
                if (!isCancel)
                {
                    if (mouseProcessType.IsSet(MouseProcessType.AutoSlide))
                    {
                        isAutoEnd = IsMovePos(touchStartPos, touchEndPos, fProcessParam * MouseManager.Instance.autoSlideLength);
                    }
                    else
                    {
                        isAutoEnd = IsMovePos(touchStartPos, touchEndPos );
                    }
                }
                    objMouseDown.SendMessage("OnSlideEnd", new MouseManager_EventParam(this, isAutoEnd), SendMessageOptions.DontRequireReceiver);
                
                ResetMove();
            }
            if (!isCancel)
            {
                // A normal release sends OnTap if the press never became a slide or timed out.
                // Otherwise it sends OnFlick if a flick is still pending.
                if (isTap)
                {
                    objMouseDown.SendMessage("OnTap", new MouseManager_EventParam(this), SendMessageOptions.DontRequireReceiver);
                }
                else if (isFlick)
                {
                    objMouseDown.SendMessage("OnFlick", new MouseManager_EventParam(this), SendMessageOptions.DontRequireReceiver);
                }
            }
            ExMonoBehaviour[] scripts = objMouseDown.GetComponents<ExMonoBehaviour>();
            if (scripts != null)
            {
                for (int i = 0; i < scripts.Length; ++i)
                {
                    if (scripts[i].IsDisableKey())
                    {
                        continue;
                    }

                    // MouseUp gets true for a normal release and false for a cancel.
                    scripts[i].OnMouseEvent_MouseUp(isCancel ? false : true, new MouseManager_EventParam(this));
                }
            }
        }

        isFlick = false; 
        isTap = false;
        isSlide = false;
        isMouseOver = false;
    }


    /// <summary>
    /// Redirects later events to another object without sending it enter or down events.
    /// </summary>
    public void TransfarRecieveObject(GameObject obj)
    {
        objMouseDown = obj;
    }
}
