/*
 * Each frame, rebuilds the object's local position from the value captured in Awake, shifted by
 * CameraMain's wxScreenAdd and wyScreenAdd times correctX and correctY. It also grows either the
 * KTUIDrawWindow size or the local scale by the AddRate values times correctScaleX and
 * correctScaleY. Because the base is captured once, any other change to localPosition or scale is
 * replaced on the next Update.
 */
using UnityEngine;

public class KTUIAspectCorrect : MonoBehaviour
{
    Vector3 posBase;
    Vector3 scaleBase;

    public float correctX = 0.0f;
    public float correctY = 0.0f;

    public float correctScaleX = 0.0f;
    public float correctScaleY = 0.0f;

    private KTUIDrawWindow window;
    private Vector2 windowSize;
	
    private void Awake()
    {
        posBase = transform.localPosition;
        scaleBase = transform.localScale;
        window = GetComponent<KTUIDrawWindow>();
        if (window != null)
        {
            windowSize = window.size;
        }
        UpdateCorrectInfo();
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        UpdateCorrectInfo();
	}

    public Vector3 GetCorrectOffset()
    {
        // Returns only the shift applied since Awake, measured against the captured base.
        return transform.localPosition - posBase;
    }

    private void UpdateCorrectInfo()
    {
        // Until CameraMain exists, the object keeps whatever transform it has.
        if (CameraMain.Instance != null)
        {
            float parentScaleX = 1.0f;
            float parentScaleY = 1.0f;
            if (transform.parent != null)
            {
                parentScaleX = transform.parent.lossyScale.x;
                parentScaleY = transform.parent.lossyScale.y;

                // Dividing by the parent's world scale keeps the shift the same in world terms.
                // Values below 0.00001, including negative ones, fall back to 1.
                if (parentScaleX < 0.00001f)
                    parentScaleX = 1.0f;
                if (parentScaleY < 0.00001f)
                    parentScaleY = 1.0f;
            }
            transform.localPosition = new Vector3(posBase.x + CameraMain.Instance.wxScreenAdd * correctX / parentScaleX, posBase.y + CameraMain.Instance.wyScreenAdd * correctY / parentScaleY, posBase.z);

            if (window != null)
            {
                window.size = new Vector2(windowSize.x + CameraMain.Instance.wxScreenAddRate * correctScaleX, windowSize.y + CameraMain.Instance.wyScreenAddRate * correctScaleY);
            }
            else
            {
                transform.localScale = new Vector3(scaleBase.x + CameraMain.Instance.wxScreenAddRate * correctScaleX, scaleBase.y + CameraMain.Instance.wyScreenAddRate * correctScaleY, scaleBase.z);
            }
        }
    }
}
