/*
 * Moves and resizes a UI element to follow the extra screen width and height that CameraMain
 * reports in wxScreenAdd and wyScreenAdd. Awake captures the base position, scale and window size,
 * and every Update reapplies them from those bases. The four correctScale factors set how much of
 * the extra each edge takes. A KTUIDrawWindow gets its size changed instead of the transform
 * scale.
 */
using UnityEngine;

public class KTUIAspectRangeCorrect : MonoBehaviour
{
	public float correctScaleX_L;
	public float correctScaleX_R;
	public float correctScaleY_U;
	public float correctScaleY_D;
	
	private	Vector3	posBase;
	private	Vector3	scaleBase;
	private KTUIDrawWindow window;
	private Vector2 windowSize;

	private void Awake()
	{
		posBase = transform.localPosition;
		scaleBase = transform.localScale;
		window = GetComponent<KTUIDrawWindow>();
		if (window != null) {
			windowSize = window.size;
		}

		UpdateCorrectInfo();
	}
	
	private void Update()
	{
		UpdateCorrectInfo();
	}
	
	private void UpdateCorrectInfo()
	{
		if(CameraMain.Instance)
		{
			float scaleX = 1.0F;
			float scaleY = 1.0F;
			if(transform.parent) {
				scaleX = transform.parent.lossyScale.x;
				scaleY = transform.parent.lossyScale.y;
				// A parent scale that is near zero or negative counts as 1, so the divisions below
				// stay finite.
				if(scaleX < 1e-05F) scaleX = 1.0F;
				if(scaleY < 1e-05F) scaleY = 1.0F;
			}

			// Offsets by the difference between the edges. For example, L=1 and R=0 give
			// wxScreenAdd*2*(-1+0.5) = -wxScreenAdd, while the width grows by 2*wxScreenAdd.
			transform.localPosition = new Vector3(
					posBase.x + CameraMain.Instance.wxScreenAdd*2.0F*((-correctScaleX_L + (correctScaleX_L+correctScaleX_R)*0.5F)) / scaleX,
					posBase.y + CameraMain.Instance.wyScreenAdd*2.0F*((-correctScaleY_D + (correctScaleY_U+correctScaleY_D)*0.5F)) / scaleY,
					posBase.z);
			if (window != null) {
				window.size = new Vector2(
						windowSize.x + (correctScaleX_L+correctScaleX_R)*CameraMain.Instance.wxScreenAdd*2.0F / scaleX,
						windowSize.y + (correctScaleY_U+correctScaleY_D)*CameraMain.Instance.wyScreenAdd*2.0F / scaleY);
			} else {
				transform.localScale = new Vector3(
						scaleBase.x + (correctScaleX_L+correctScaleX_R)*CameraMain.Instance.wxScreenAdd*2.0F / scaleX,
						scaleBase.y + (correctScaleY_U+correctScaleY_D)*CameraMain.Instance.wyScreenAdd*2.0F / scaleY,
						scaleBase.z);
			}
		}
	}
}
