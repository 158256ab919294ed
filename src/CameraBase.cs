/*
 * Keeps a static registry of cameras whose IsNormalCamera is true, plus a copy sorted by
 * Camera.depth. The sorted copy is rebuilt when a camera registers in OnAwake, unregisters on
 * destroy, or changes hideBackCamera. When post effects are on, those Unity cameras are disabled
 * and RenderAll draws the sorted list by hand, passing one RenderTexture along the chain. On start
 * each camera derives a normalized viewport from its child named Screen, at 100 pixels per world
 * unit, and shifts the objectOffset objects. The viewport is then reapplied on every update.
 */
using UnityEngine;
using System.Collections;

public class CameraBase : ExMonoBehaviour
{
	/// <summary>
	/// Registration order of normal cameras; UpdateCameraBase copies it into the sorted array.
	/// </summary>
	private static ArrayList m_cCameraBaseList = new ArrayList();
	/// <summary>
	/// Null when no camera is registered, otherwise ascending by depth. It is replaced by a new
	/// array on each rebuild, so an array returned by GetCameraList is a snapshot.
	/// </summary>
	private static CameraBase[] m_cCameraBaseSortedList = null;
	/// <summary>
	/// Highest depth among cameras with isHideBackCamera, or float.MinValue if none. RenderAll
	/// skips cameras below it, so a hide-back camera at depth 5 stops depths 0 to 4 from drawing.
	/// </summary>
	private static float m_fMinRenderDepth = float.MinValue;
	
	/// <summary>
	/// Normalized 0..1 viewport rect, computed in OnStart and pushed to the camera in
	/// UpdateCameraRect.
	/// </summary>
	public float DISP_SIZE_X = 1.0f;
	public float DISP_SIZE_Y = 1.0f;
	public float DISP_START_X;
	public float DISP_START_Y;
	public GameObject[] objectOffset;
	
	protected GameObject objScreen = null;
	public Rect screenRect;
	
	public bool isRender = true;
	public bool isIgnoreTopCamera = false;
	[SerializeField] private bool isHideBackCamera = false;
	
	[HideInInspector] public Vector2 viewportOffsetPos = Vector2.zero;
	public Vector2 viewportOffsetSize = Vector2.zero;
	
	[HideInInspector]
	public bool hideBackCamera
	{
		get
		{
			return isHideBackCamera;
		}
		set
		{
			// Rebuild only on a real change, because the rebuild recomputes m_fMinRenderDepth for
			// all cameras.
			if (isHideBackCamera != value)
			{
				isHideBackCamera = value;
				UpdateCameraBase();
			}
		}
	}
	
	public bool isShow
	{
		get{ return isRender && isParentActive();}
	}

	protected override void OnDestroyCalled()
	{
		OnDestroyCamera();

		base.OnDestroyCalled();
	}

	protected virtual void OnDestroyCamera()
	{
		if (IsNormalCamera())
		{
			m_cCameraBaseList.Remove(this);
			UpdateCameraBase();
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		objScreen = gameObject.FindFromNameInChild("Screen");
		if (IsNormalCamera())
		{
			// With post effects, automatic rendering is turned off because RenderAll calls Render
			// on these cameras itself.
			if (LocalSettingData.Instance.isUsePostEffect)
			{
				Camera camera = GetComponent<Camera>();
				camera.enabled = false;
			}

			m_cCameraBaseList.Add(this);
			UpdateCameraBase();
		}
		else
		{
			Camera camera = GetComponent<Camera>();
			camera.targetTexture = null;
		}
	}

	protected virtual bool IsNormalCamera()
	{
		return true;
	}
	
	public static CameraBase[] GetCameraList()
	{
		return m_cCameraBaseSortedList;
	}
	
	public static float GetMaxDepth()
	{
		if (m_cCameraBaseSortedList != null)
		{
			// Walks from the deepest camera down and returns the first depth not marked
			// isIgnoreTopCamera. Returns 0 if every camera is ignored or none are registered.
			for (int ii = m_cCameraBaseSortedList.Length; ii-- > 0; )
			{
				if (!m_cCameraBaseSortedList[ii].isIgnoreTopCamera)
				{
					return m_cCameraBaseSortedList[ii].GetComponent<Camera>().depth;
				}
			}
		}
		return 0;
	}
	
	private void UpdateCameraBase()
	{
		m_fMinRenderDepth = float.MinValue;
		
		int length = m_cCameraBaseList.Count;
		if (length > 0)
		{
			m_cCameraBaseSortedList = new CameraBase[length];
			for (int ii = 0; ii < length; ++ii)
			{
				m_cCameraBaseSortedList[ii] = m_cCameraBaseList[ii] as CameraBase;
				if (m_cCameraBaseSortedList[ii].isHideBackCamera)
				{
					float depth = m_cCameraBaseSortedList[ii].GetComponent<Camera>().depth;
					if (m_fMinRenderDepth < depth)
					{
						m_fMinRenderDepth = depth;
					}
				}
			}

			// Exchange sort into ascending depth, so RenderAll draws back to front.
			for (int i = 0; i < length - 1; ++i)
			{
				for (int j = i + 1; j < length; ++j)
				{
					float depth1 = m_cCameraBaseSortedList[i].GetComponent<Camera>().depth;
					float depth2 = m_cCameraBaseSortedList[j].GetComponent<Camera>().depth;
					if (depth1 > depth2)
					{
						CameraBase swap = m_cCameraBaseSortedList[i];
						m_cCameraBaseSortedList[i] = m_cCameraBaseSortedList[j];
						m_cCameraBaseSortedList[j] = swap;
					}
				}
			}
		}
		else
		{
			m_cCameraBaseSortedList = null;
		}
	}
	
	public static RenderTexture RenderAll(RenderTexture tex)
	{
		if (m_cCameraBaseSortedList != null)
		{
			// Each shown camera at or above m_fMinRenderDepth receives the texture from the one
			// before. It may replace that texture in SetupTargetTexture or PrePostEffect, renders
			// into it, and may return a new one from PostEffect. The last texture is returned;
			// with no cameras, tex comes back unchanged.
			for (int ii = 0; ii < m_cCameraBaseSortedList.Length; ++ii)
			{
				if (!m_cCameraBaseSortedList[ii].isShow)
				{
					continue;
				}

				Camera camera = m_cCameraBaseSortedList[ii].GetComponent<Camera>();
				if (camera.depth >= m_fMinRenderDepth)
				{
					tex = m_cCameraBaseSortedList[ii].SetupTargetTexture(tex);
					tex = m_cCameraBaseSortedList[ii].PrePostEffect(tex);

					camera.targetTexture = tex;
					camera.Render();

					tex = m_cCameraBaseSortedList[ii].PostEffect(tex);
				}
			}
		}

		return tex;
	}

	protected override void OnStart()
	{
		base.OnStart();

		Vector3 offset = Vector3.zero;
		if (objScreen != null)
		{
			offset = objScreen.transform.position;
			float wx;
			float wy;

			Renderer targetRenderer = objScreen.GetComponent<Renderer>();
			// Exact type check: a subclass of SpriteRenderer takes the else branch.
			if(targetRenderer != null && targetRenderer.GetType() == typeof(SpriteRenderer))
			{
				SpriteRenderer renderer = targetRenderer as SpriteRenderer;
				wx = objScreen.transform.localScale.x * (float)renderer.sprite.rect.width;
				wy = objScreen.transform.localScale.y * (float)renderer.sprite.rect.height;
			}
			else
			{
				// Without a sprite, the local scale is read as the size in units and converted at
				// 100 pixels per unit; the placeholder renderer is hidden.
				wx = objScreen.transform.localScale.x * 100.0f;
				wy = objScreen.transform.localScale.y * 100.0f;
				
				if (targetRenderer != null)
				{
					targetRenderer.enabled = false;
				}
			}
			


			//レイアウト指定用
			if (objScreen.GetComponent<KTUIAspectCorrect>() == null)
			{
				// Without aspect correction, the extra screen margin from CameraMain is added on
				// both sides, converted from units to pixels.
				wx += CameraMain.Instance.wxScreenAdd * 100.0f * 2.0f;
				wy += CameraMain.Instance.wyScreenAdd * 100.0f * 2.0f;
			}
			else
			{
				offset -= objScreen.GetComponent<KTUIAspectCorrect>().GetCorrectOffset();
			}

			// Centred on the origin in world units; for example, wx=800 and wy=600 give
			// (-4,-3,8,6).
			screenRect = new Rect(-wx * 0.5f * 0.01f, -wy * 0.5f * 0.01f, wx * 0.01f, wy * 0.01f);

			// Example: wxScreen=1280, wx=640, no offsets, Screen at x=0. Then DISP_SIZE_X=0.5 and
			// DISP_START_X=(0-320)/1280+0.5=0.25.
			DISP_SIZE_X = (wx + viewportOffsetSize.x * 100f) / (float)CameraMain.Instance.wxScreen;
			DISP_SIZE_Y = (wy + viewportOffsetSize.y * 100f) / (float)CameraMain.Instance.wyScreen;
			DISP_START_X = ((objScreen.transform.position.x + viewportOffsetPos.x) * 100.0f - (wx + viewportOffsetSize.x * 100f) * 0.5f) / (float)CameraMain.Instance.wxScreen + 0.5f;
			DISP_START_Y = ((objScreen.transform.position.y + viewportOffsetPos.y) * 100.0f - (wy + viewportOffsetSize.y * 100f) * 0.5f) / (float)CameraMain.Instance.wyScreen + 0.5f;
			// Clamp keeps the viewport inside 0..1: the start is pinned at 0, and the size shrinks
			// so that start plus size does not pass 1.
			if (DISP_START_X < 0.0f)
			{
				DISP_START_X = 0.0f;
			}
			if (DISP_START_X + DISP_SIZE_X > 1.0f)
			{
				DISP_SIZE_X = 1.0f - DISP_START_X;
			}
			if (DISP_START_Y < 0.0f)
			{
				DISP_START_Y = 0.0f;
			}
			if (DISP_START_Y + DISP_SIZE_Y > 1.0f)
			{
				DISP_SIZE_Y = 1.0f - DISP_START_Y;
			}
			// The Screen position has already been folded into the viewport, so the object is
			// moved back to x=0 and y=0, keeping its z.
			objScreen.transform.position = new Vector3(0.0f, 0.0f, objScreen.transform.position.z);
		}

		UpdateCameraRect();

		if (objectOffset != null)
		{
			for (int ii = 0; ii < objectOffset.Length; ++ii)
			{
				// Each object moves by the Screen position (less any aspect-correction offset) and
				// keeps its own z, so its layout matches the re-centred Screen.
				Vector3 pos = objectOffset[ii].transform.position - offset;
				pos.z = objectOffset[ii].transform.position.z;
				objectOffset[ii].transform.position = pos;
			}
		}
	}
	
	protected virtual RenderTexture PrePostEffect(RenderTexture srcTexture)
	{
		return srcTexture;
	}
	
	protected virtual RenderTexture PostEffect(RenderTexture srcTexture)
	{
		return srcTexture;
	}
	
	protected virtual RenderTexture SetupTargetTexture(RenderTexture targetTexture)
	{
		Camera camera = GetComponent<Camera>();
		camera.targetTexture = targetTexture;
		return targetTexture;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();

		Camera camera = GetComponent<Camera>();
		if (IsNormalCamera())
		{
			// Applied every frame. With post effects the camera stays off; otherwise it follows
			// isRender and draws straight to the screen.
			if (LocalSettingData.Instance.isUsePostEffect)
			{
				camera.enabled = false;
			}
			else
			{
				camera.enabled = isRender;
				camera.targetTexture = null;
			}
		}
		
		UpdateCameraRect();
	}
	
	protected virtual void UpdateCameraRect()
	{
		Camera camera = GetComponent<Camera>();
		CameraMain.SetCameraRect(camera, new Rect(DISP_START_X, DISP_START_Y, DISP_SIZE_X, DISP_SIZE_Y));
	}
	
	public Rect GetDispRect ()
	{
		return new Rect(DISP_START_X, DISP_START_Y, DISP_SIZE_X, DISP_SIZE_Y);
	}

	private void MoveChildObject(GameObject obj, Vector3 ofs)
	{
		// Recursively subtracts ofs from the world x and y of every descendant, leaving z.
		foreach (Transform t in obj.transform)
		{
			t.transform.position = new Vector3(
	                                  t.transform.position.x - ofs.x,
	                                  t.transform.position.y - ofs.y,
	                                  t.transform.position.z);
			MoveChildObject(t.gameObject, ofs);
		}
	}
	
	public Rect GetViewRect()
	{
		// Converts the normalized viewport back to a world-unit size centred on the origin.
		float wsx = DISP_SIZE_X * CameraMain.Instance.wxScreen * 0.01f;
		float wsy = DISP_SIZE_Y * CameraMain.Instance.wyScreen * 0.01f;
		
		return new Rect(-wsx * 0.5f, -wsy * 0.5f, wsx, wsy);
	}

	/************************************************************/
	/*変換																									*/
	/************************************************************/
	public bool IsInsideGlobalPixel(Vector3 globalPixel)
	{
		Camera camera = GetComponent<Camera>();
		return camera.IsInsideGlobalPixel(globalPixel);
	}
	
	public Vector3 GlobalPixel2Pos(Vector3 globalPixel)
	{
		Camera camera = GetComponent<Camera>();
		return camera.GlobalPixel2Pos(globalPixel);
	}
	
	public Vector3 Pos2GlobalPixel(Vector3 pos)
	{
		Camera camera = GetComponent<Camera>();
		return camera.Pos2GlobalPixel(pos);
	}
	
	public Vector3 ConvPos(CameraBase fromCamera, Vector3 fromPos)
	{
		// Maps a position seen by fromCamera into this camera's space through global pixel
		// coordinates.
		Vector3 globalPixel = fromCamera.Pos2GlobalPixel(fromPos);
		return GlobalPixel2Pos(globalPixel);
	}
}
