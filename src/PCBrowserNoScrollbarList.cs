/*
 * Holds, on top of CameraBase, the layout values, objects and private scroll and arrow state for a
 * list shown without a scrollbar and with up and down arrow objects.
 */
using UnityEngine;

public class PCBrowserNoScrollbarList : CameraBase
{
    public static float offsetX = 1000f;
    public static float offsetY = 1000f;
    /// <summary>
    /// Static fields initialize in textual order, so offsetPos is (1000, 1000, 0) and later edits
    /// to offsetX or offsetY do not move it.
    /// </summary>
    public static Vector3 offsetPos = new Vector3(offsetX, offsetY, 0f);
	// プレイヤー
	public Rect localRect;
	public float fTopMergin;
	public float fBottomMergin;
	public float fItemHeight;
	/// <summary>
	/// The inner camera depth defaults to 101 unless a value is set in the Inspector.
	/// </summary>
	public float fInnerCameraDepth = 101;
	GameObject objectTop;
	GameObject objectBottom;
	public GameObject objectItemContainer;
	public GameObject objectArrowUp;
	public GameObject objectArrowDown;

	private KTUIButton buttonArrowUp;
	private KTUIButton buttonArrowDown;

	bool isShowArrowUp;
	bool isShowArrowDown;
	
	float fBaseSize = 4.8f;

	private Vector3 vectScroll=Vector3.zero;
	private bool isResetScroll = true;

	private MouseCollider boxCollider;

	/// <summary>
	/// Reads each private field inside an empty if and has no other effect.
	/// </summary>
	void KeepCompilerQuiet()
	{
        if (objectTop != null)
        {
        }
        if (objectBottom != null)
        {
        }
        if (buttonArrowUp != null)
        {
        }
        if (buttonArrowDown != null)
        {
        }
        
        if (fBaseSize != 0.0f)
        {
        }
        if (vectScroll != Vector3.zero)
        {
        }
        if (isResetScroll == true)
        {
        }
        if (isShowArrowUp == true)
        {
        }
        if (isShowArrowDown == true)
        {
        }
        if (boxCollider != null)
        {
        }
	}
}
