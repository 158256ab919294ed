/*
 * Runs the scripted story layer: it creates, reuses and tears down the children of one object,
 * such as fades, images, talk window, item icons, focus markers, effects, popups and the skip,
 * option and history buttons. Most getters look a child up by its name under this object and build
 * it from a prefab on ScriptController only when it is missing, so repeated calls share one
 * instance. Fades and the talk window are destroyed a few frames after the request, counted down
 * in Update, and a new get in between cancels the destroy. Positions from script use a normalized
 * space that the two static converters map to local game units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptObjectMain : MonoBehaviour
{
	/// <summary>
	/// Dimmed full-screen fade made by GetFade; it is destroyed by Update once
	/// m_nFadeDestroyCounter reaches zero.
	/// </summary>
	private KTUIFade fade;

	/// <summary>
	/// Second fade with its own destroy counter, built at depth 9 with sorting order 100 so it
	/// draws over the dimmed fade.
	/// </summary>
	private KTUIFade frontFade;

	/// <summary>
	/// Name of the child that OnClickFade forwards fade clicks to; it is set to the talk window or
	/// item icon handed out last.
	/// </summary>
	private string fadeClickReciever;

	[HideInInspector]
	public GameObject prefabSkipButton;

	[HideInInspector]
	public GameObject prefabSkipFadeOut;

	[HideInInspector]
	public GameObject prefabTalkHistoryButton;

	[HideInInspector]
	public GameObject prefabStoryOptionButton;

	[HideInInspector]
	public GameObject prefabStoryOption;

	/// <summary>
	/// Frames left before the fade is destroyed; zero means no destroy is pending.
	/// </summary>
	private int m_nFadeDestroyCounter;

	private int m_nFrontFadeDestroyCounter;

	private int m_nTalkDestroyCounter;

	/// <summary>
	/// Set false by RegistTalkWindow(true), which pauses the talk window countdown without
	/// resetting it.
	/// </summary>
	private bool m_isTalkDestroyEnable = true;

	private bool m_isEnableSkip;

	private GameObject m_objSkipButton;

	private GameObject m_objTalkHistoryButton;

	public GameObject m_objTalkHistoryList;

	private GameObject m_objStoryOptionButton;

	public GameObject m_objStoryOption;

	/// <summary>
	/// Set once the player confirms a skip; after that EnableSkip does nothing and the skip dialog
	/// cannot reopen.
	/// </summary>
	private bool m_isSkipSelected;

	public bool m_isSkipPopup;

	/// <summary>
	/// Static and shared by every instance; Awake adds each instance and OnDestroy removes it, and
	/// GetObjectAll filters it by type.
	/// </summary>
	private static List<MonoBehaviour> m_components = new List<MonoBehaviour>();

	public bool fadeTap { get; set; }

	/// <summary>
	/// Resolves through ScriptController, so it returns null between this object's OnDestroy and
	/// the controller creating a replacement.
	/// </summary>
	public static ScriptObjectMain Instance
	{
		get
		{
			return ScriptController.Instance.m_cScriptObject;
		}
	}

	public static List<MonoBehaviour> COMPONENTS
	{
		get
		{
			return m_components;
		}
		set
		{
			m_components = value;
		}
	}

	private void Start()
	{
		fadeTap = false;
	}

	/// <summary>
	/// Drives the deferred destroys: each counter drops by one per frame and the object goes on the
	/// frame it reaches zero, so DestroyFade's value of 4 removes the fade on the fourth Update
	/// after the call.
	/// </summary>
	private void Update()
	{
		if (m_nFadeDestroyCounter > 0)
		{
			m_nFadeDestroyCounter--;
			if (m_nFadeDestroyCounter == 0 && fade != null)
			{
				UnityEngine.Object.Destroy(fade.gameObject);
				fade = null;
			}
			// While a fade destroy is pending and this object has a parent, the message buttons
			// are removed on every counted frame.
			if (base.gameObject.transform.parent != null)
			{
				EnableMessageFeature(false);
			}
		}
		if (m_nFrontFadeDestroyCounter > 0)
		{
			m_nFrontFadeDestroyCounter--;
			if (m_nFrontFadeDestroyCounter == 0 && frontFade != null)
			{
				UnityEngine.Object.Destroy(frontFade.gameObject);
				frontFade = null;
			}
		}
		// The talk countdown only runs while registration is off; re-enabling resumes from the
		// value it had.
		if (m_isTalkDestroyEnable && m_nTalkDestroyCounter > 0)
		{
			m_nTalkDestroyCounter--;
			if (m_nTalkDestroyCounter == 0)
			{
				DestroyTalkWindowInside();
			}
		}
	}

	/// <summary>
	/// Maps local game units to script space, where (0.5, 0.5) is the centre and y grows downward;
	/// with wxScreen 1280, x = 3.2 gives 3.2 / 12.8 + 0.5 = 0.75.
	/// </summary>
	public static Vector2 GamePos2ScriptPos(Vector2 pos)
	{
		return new Vector2(pos.x / ((float)CameraMain.Instance.wxScreen * 0.01f) + 0.5f, 0.5f - pos.y / ((float)CameraMain.Instance.wyScreen * 0.01f));
	}

	/// <summary>
	/// Inverse of GamePos2ScriptPos: with wxScreen 1280 and wyScreen 720, script (0.75, 0.25) gives
	/// x = 12.8 × 0.25 = 3.2 and y = 7.2 × 0.25 = 1.8.
	/// </summary>
	private static Vector2 ScriptPos2GamePos(Vector2 pos)
	{
		return new Vector2((float)CameraMain.Instance.wxScreen * (pos.x - 0.5f) * 0.01f, (float)CameraMain.Instance.wyScreen * (0.5f - pos.y) * 0.01f);
	}

	/// <summary>
	/// Searches the whole scene, not just this object's children; when the found object is under a
	/// camera its position is converted into this object's camera first. Returns Vector2.zero when
	/// nothing is found, which is a valid script position and cannot be told apart from a miss
	/// except through obj.
	/// </summary>
	public Vector2 GetObjectPos(string name, out GameObject obj)
	{
		obj = GameObject.Find(name);
		if (obj != null)
		{
			Vector3 position = obj.transform.position;
			CameraBase cameraBase = obj.GetCameraBase();
			if (cameraBase != null)
			{
				position = base.gameObject.GetCameraBase().ConvPos(cameraBase, position);
			}
			Vector2 pos = new Vector2(position.x, position.y);
			return GamePos2ScriptPos(pos);
		}
		return Vector2.zero;
	}

	public KTUIFade GetFade(bool isAutoCreate = true)
	{
		// With isAutoCreate false, a fade that is already counting down is reported as absent
		// rather than rescued.
		if (fade != null && !isAutoCreate && m_nFadeDestroyCounter > 0)
		{
			return null;
		}
		if (fade == null && isAutoCreate)
		{
			fade = KTUIRoot.CreateFade(base.gameObject, 20f);
			fade.color = new Color(0f, 0.06666667f, 0.13333334f, 0.65f);
			fade.keyDisableType = MouseCollider.HitPlane.DisablePlane;
			fade.gameObject.SetLayerChildAll(base.gameObject);
			fade.fadeSpeed = 0.5f;
			fade.isAlwaysEnableCollider = true;
			fade.messageReciever = base.gameObject;
		}
		// Any successful get cancels a pending destroy, so a fade requested again within its four
		// frames survives.
		m_nFadeDestroyCounter = 0;
		return fade;
	}

	public void DestroyFade()
	{
		// Does nothing when no fade exists; otherwise it only arms the four-frame countdown in
		// Update.
		if (fade != null)
		{
			m_nFadeDestroyCounter = 4;
		}
	}

	public KTUIFade GetFrontFade(bool isAutoCreate = true)
	{
		// Same rule as GetFade: without auto-create a fade that is pending destroy returns null.
		if (frontFade != null && !isAutoCreate && m_nFrontFadeDestroyCounter > 0)
		{
			return null;
		}
		if (frontFade == null && isAutoCreate)
		{
			frontFade = KTUIRoot.CreateFade(base.gameObject, 9f);
			frontFade.keyDisableType = MouseCollider.HitPlane.DisablePlane;
			frontFade.gameObject.SetLayerChildAll(base.gameObject);
			frontFade.gameObject.GetComponent<Renderer>().sortingOrder = 100;
			frontFade.fadeSpeed = 1f;
			frontFade.isAlwaysEnableCollider = true;
			frontFade.messageReciever = base.gameObject;
		}
		m_nFrontFadeDestroyCounter = 0;
		return frontFade;
	}

	public void DestroyFrontFade()
	{
		if (frontFade != null)
		{
			m_nFrontFadeDestroyCounter = 4;
		}
	}

	/// <summary>
	/// Builds an empty image holder at depth fZ using the controller's shared wipe material;
	/// sortingOrderAdd is passed on to the layer setup.
	/// </summary>
	private ScriptImage CreateImageBase(string name, float fZ, int sortingOrderAdd)
	{
		GameObject objImage = new GameObject(name);
		objImage.transform.parent = base.transform;
		objImage.transform.localPosition = new Vector3(0f, 0f, fZ);
		ScriptImage scriptImage = objImage.AddComponent<ScriptImage>();
		scriptImage.material = ScriptController.Instance.materialWipeTexture;
		objImage.AddComponent<SetSortingLayer>();
		objImage.SetLayerChildAll(base.gameObject, sortingOrderAdd);
		return scriptImage;
	}

	/// <summary>
	/// Images are keyed by child name; fZ and sortingOrderAdd only matter when the image is created
	/// here, and an existing image keeps its old depth and order.
	/// </summary>
	private ScriptImage GetImageBase(string name, float fZ = 990f, int sortingOrderAdd = 0, bool isAutoCreate = true)
	{
		GameObject objectFromName = GetObjectFromName(name);
		if (objectFromName != null)
		{
			return objectFromName.GetComponent<ScriptImage>();
		}
		if (isAutoCreate)
		{
			return CreateImageBase(name, fZ, sortingOrderAdd);
		}
		return null;
	}

	/// <summary>
	/// Only touches an existing image and changes the alpha of its "BackImage" child's wipe
	/// texture; returns null when the image does not exist.
	/// </summary>
	public ScriptImage ImageAlfaSet(string name, float alfa)
	{
		ScriptImage imageBase = GetImageBase(name, 990f, 0, false);
		if (imageBase != null)
		{
			GameObject objBackImage = imageBase.gameObject.FindFromNameInChild("BackImage");
			if (objBackImage != null)
			{
				ScriptWipeTexture scriptWipeTexture = objBackImage.GetComponent<ScriptWipeTexture>();
				if (scriptWipeTexture != null)
				{
					scriptWipeTexture.SetAlfa(alfa);
				}
			}
		}
		return imageBase;
	}

	/// <summary>
	/// Does not create the image; a missing name returns null and nothing is erased.
	/// </summary>
	public ScriptImage EraseImage(string name, float fTime = 1f, ScriptWipeTexture.WipeType type = ScriptWipeTexture.WipeType.None)
	{
		ScriptImage imageBase = GetImageBase(name, 990f, 0, false);
		if (imageBase != null)
		{
			imageBase.Erase(fTime, type);
		}
		return imageBase;
	}

	/// <summary>
	/// Creates the holder if needed and adds the sprite to it, so calling again with the same name
	/// switches the image instead of making a second one.
	/// </summary>
	public ScriptImage CreateImage(string name, Sprite sprite, float fSwitchTime, ScriptWipeTexture.WipeType wipeType, float fZ, int sortingOrderAdd = 0)
	{
		ScriptImage imageBase = GetImageBase(name, fZ, sortingOrderAdd);
		imageBase.AddImage(sprite, fSwitchTime, wipeType);
		return imageBase;
	}

	/// <summary>
	/// Takes the first of the four controller icon templates whose ScriptItemIcon is not active;
	/// when all four are active it returns null and creates nothing.
	/// </summary>
	public ScriptItemIcon CreateItemIcon(string name)
	{
		GameObject objTemplate = null;
		string empty = string.Empty;
		ScriptItemIcon scriptItemIcon = ScriptController.Instance.objectItemIcon1.GetComponent<ScriptItemIcon>();
		if (!scriptItemIcon.isActive)
		{
			objTemplate = ScriptController.Instance.objectItemIcon1;
		}
		else
		{
			scriptItemIcon = ScriptController.Instance.objectItemIcon2.GetComponent<ScriptItemIcon>();
			if (!scriptItemIcon.isActive)
			{
				objTemplate = ScriptController.Instance.objectItemIcon2;
			}
			else
			{
				scriptItemIcon = ScriptController.Instance.objectItemIcon3.GetComponent<ScriptItemIcon>();
				if (!scriptItemIcon.isActive)
				{
					objTemplate = ScriptController.Instance.objectItemIcon3;
				}
				else
				{
					scriptItemIcon = ScriptController.Instance.objectItemIcon4.GetComponent<ScriptItemIcon>();
					if (!scriptItemIcon.isActive)
					{
						objTemplate = ScriptController.Instance.objectItemIcon4;
					}
				}
			}
		}
		// An icon with this name that is already a child is reused instead of cloned, and either
		// way it becomes the fade click receiver.
		if (objTemplate != null)
		{
			empty = name;
			GameObject objIcon = base.gameObject.FindFromNameInChild(empty);
			if (objIcon == null)
			{
				objIcon = (UnityEngine.Object.Instantiate(objTemplate) as GameObject);
				objIcon.name = empty;
				objIcon.transform.parent = base.transform;
				objIcon.SetLayerChildAll(base.gameObject);
			}
			fadeClickReciever = objIcon.name;
			return objIcon.GetComponent<ScriptItemIcon>();
		}
		return null;
	}

	/// <summary>
	/// Destroys immediately by name and reports whether a child was found.
	/// </summary>
	public bool DestoryItemIcon(string name)
	{
		GameObject objIcon = base.gameObject.FindFromNameInChild(name);
		if (objIcon != null)
		{
			UnityEngine.Object.Destroy(objIcon);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only x and y come from script space; the object keeps its current local z.
	/// </summary>
	public void SetObjectPos(GameObject obj, Vector2 pos)
	{
		Vector2 vector = ScriptPos2GamePos(pos);
		obj.transform.localPosition = new Vector3(vector.x, vector.y, obj.transform.localPosition.z);
	}

	public void SetObjectPos(GameObject obj, Vector2 pos, float fZ)
	{
		Vector2 vector = ScriptPos2GamePos(pos);
		obj.transform.localPosition = new Vector3(vector.x, vector.y, fZ);
	}

	public GameObject GetObjectFromName(string name)
	{
		return base.gameObject.FindFromNameInChild(name);
	}

	/// <summary>
	/// Matches exact runtime type, so subclasses of Type in COMPONENTS are not included.
	/// </summary>
	private GameObject[] GetObjectAll<Type>() where Type : MonoBehaviour
	{
		MonoBehaviour[] behaviours = COMPONENTS.FindAll((MonoBehaviour component) => component.GetType() == typeof(Type)).ToArray();
		if (behaviours == null)
		{
			return null;
		}
		GameObject[] objects = new GameObject[behaviours.Length];
		for (int i = 0; i < behaviours.Length; i++)
		{
			objects[i] = behaviours[i].gameObject;
		}
		return objects;
	}

	/// <summary>
	/// The name "All", compared case-insensitively, destroys every registered component of exactly
	/// Type; any other name destroys the first matching child.
	/// </summary>
	public void DestroyFromName<Type>(string name) where Type : MonoBehaviour
	{
		if (string.Compare(name, "All", true) == 0)
		{
			GameObject[] objectAll = GetObjectAll<Type>();
			if (objectAll != null)
			{
				foreach (GameObject obj in objectAll)
				{
					UnityEngine.Object.Destroy(obj);
				}
			}
		}
		else
		{
			GameObject objectFromName = GetObjectFromName(name);
			if (objectFromName != null)
			{
				UnityEngine.Object.Destroy(objectFromName);
			}
		}
	}

	/// <summary>
	/// Registering stops Update from destroying the talk window; unregistering lets a pending
	/// countdown continue.
	/// </summary>
	public void RegistTalkWindow(bool isRegist)
	{
		m_isTalkDestroyEnable = !isRegist;
	}

	/// <summary>
	/// Shows the message buttons, then returns the single child named "TalkWin", creating it if
	/// needed; it also cancels any pending talk window destroy and takes over fade clicks.
	/// </summary>
	public ScriptTalkWin GetTalkWindow()
	{
		EnableMessageFeature(true);
		GameObject objTalkWin = base.gameObject.FindFromNameInChild("TalkWin");
		if (objTalkWin == null)
		{
			objTalkWin = (UnityEngine.Object.Instantiate(ScriptController.Instance.objectTalkWin) as GameObject);
			objTalkWin.name = "TalkWin";
			objTalkWin.transform.parent = base.transform;
			objTalkWin.SetLayerChildAll(base.gameObject);
		}
		fadeClickReciever = objTalkWin.name;
		m_nTalkDestroyCounter = 0;
		return objTalkWin.GetComponent<ScriptTalkWin>();
	}

	public ScriptTalkWin GetTalkWindowNoCreate()
	{
		GameObject objTalkWin = base.gameObject.FindFromNameInChild("TalkWin");
		if (objTalkWin != null)
		{
			return objTalkWin.GetComponent<ScriptTalkWin>();
		}
		return null;
	}

	/// <summary>
	/// Defers removal by two frames so a GetTalkWindow call in between can keep the same window.
	/// </summary>
	public void DestroyTalkWindow()
	{
		m_nTalkDestroyCounter = 2;
	}

	/// <summary>
	/// Removes the window right away. It is renamed first because Unity destroys objects at the end
	/// of the frame, and a lookup for "TalkWin" later in the same frame would otherwise find the
	/// dying window.
	/// </summary>
	public void DestroyTalkWindowInside()
	{
		GameObject objTalkWin = base.gameObject.FindFromNameInChild("TalkWin");
		if (objTalkWin != null)
		{
			if (fadeClickReciever == objTalkWin.name)
			{
				fadeClickReciever = null;
			}
			objTalkWin.name = "TalkWin(Destroyed)";
			UnityEngine.Object.Destroy(objTalkWin);
		}
		m_nTalkDestroyCounter = 0;
	}

	/// <summary>
	/// Always instantiates a new message, even if one with this name exists, at depth -40 in front
	/// of most script children; the layer is copied from objUnder when given.
	/// </summary>
	public ScriptInfoMessage CreateInfoMessage(string name, Vector2 pos, string message, GameObject objUnder)
	{
		GameObject obj = UnityEngine.Object.Instantiate(ScriptController.Instance.objectInfoMessage) as GameObject;
		obj.name = name;
		obj.transform.parent = base.transform;
		Vector2 vector = ScriptPos2GamePos(pos);
		obj.transform.localPosition = new Vector3(vector.x, vector.y, -40f);
		if (objUnder != null)
		{
			obj.SetLayerChildAll(objUnder);
		}
		else
		{
			obj.SetLayerChildAll(base.gameObject);
		}
		ScriptInfoMessage scriptInfoMessage = obj.GetComponent<ScriptInfoMessage>();
		scriptInfoMessage.SetText(message);
		return scriptInfoMessage;
	}

	/// <summary>
	/// Places the focus at depth 9; with a follow object under a camera, the position is converted
	/// into that camera's space and placed 0.1 in front of the follow object's local z, and the
	/// layer comes from the follow object.
	/// </summary>
	public ScriptTutorialFocus CreateFocus(string name, Vector2 pos, Vector2 size, int nDir, GameObject objFollow = null, bool isArrow = true, ScriptData.Tag_Focus.CircleType eCircle = ScriptData.Tag_Focus.CircleType.On, bool isTop = false)
	{
		GameObject objFocus = new GameObject(name);
		objFocus.transform.parent = base.transform;
		Vector3 vector = ScriptPos2GamePos(pos);
		vector.z = 9f;
		CameraBase cameraBase;
		Vector3 localPosition;
		if (objFollow != null)
		{
			cameraBase = objFollow.GetCameraBase();
			if (cameraBase != null)
			{
				vector = cameraBase.ConvPos(base.gameObject.GetCameraBase(), vector);
				localPosition = objFollow.transform.localPosition;
				vector.z = localPosition.z - 0.1f;
			}
		}
		objFocus.transform.localPosition = vector;
		if (objFollow != null)
		{
			objFocus.SetLayerChildAll(objFollow);
		}
		else
		{
			objFocus.SetLayerChildAll(base.gameObject);
		}
		SetSortingLayer setSortingLayer = objFocus.AddComponent<SetSortingLayer>();
		// isTop moves the marker to the "Script" sorting layer; the order of 100 applies either
		// way.
		if (isTop)
		{
			setSortingLayer.SortingLayer = "Script";
		}
		setSortingLayer.OrderInLayer = 100;
		ScriptTutorialFocus scriptTutorialFocus = objFocus.AddComponent<ScriptTutorialFocus>();
		// The size is duplicated, so the caller's value is not shared with the marker.
		scriptTutorialFocus.m_cSize = size.Duplicate();
		scriptTutorialFocus.m_nDir = nDir;
		scriptTutorialFocus.m_objFollow = objFollow;
		scriptTutorialFocus.m_isArrow = isArrow;
		scriptTutorialFocus.m_eCircle = eCircle;
		SoundManager.Instance.PlaySE(SE_ID.Global_Notice);
		return scriptTutorialFocus;
	}

	/// <summary>
	/// Each call adds a new controller child at depth 1; the caller keeps the reference and passes
	/// it back to DestroyBlockMessageController.
	/// </summary>
	public ScriptBlockMessageContoller CreateBlockMessageController()
	{
		GameObject objController = base.gameObject.CreateChildObject("BlockMessageController");
		objController.transform.localPosition = new Vector3(0f, 0f, 1f);
		return objController.AddComponent<ScriptBlockMessageContoller>();
	}

	public void DestroyBlockMessageController(ScriptBlockMessageContoller controller)
	{
		UnityEngine.Object.Destroy(controller.gameObject);
	}

	/// <summary>
	/// Loads the effect, shows a processing indicator while the load is pending, then waits out
	/// whatever delay is left. The delay counts from the call: with fDelay 1.0 and a 0.3 second
	/// load it waits 0.7 seconds, and a load longer than the delay spawns at once.
	/// </summary>
	private IEnumerator CreateEffectCoroutine(string name, int nID, Vector2 pos, float fRotation, float fDelay, ScriptData.Tag_Base.ProcessData_WaitProcess process)
	{
		float fStartTime = Time.time;
		ResourceManager<GameObject, GameObject>.ResourceReadAsync result = SpriteEffectReader.Instance.Get(nID);
		if (!result.isFinish)
		{
			KTUIRoot.ShowProcessingDelay_Handle handle = KTUIRoot.ShowProcessingDelay(5f, false, result);
			yield return StartCoroutine(ResourceManager<GameObject, GameObject>.WaitForReadEnd(result));
			handle.Finish();
		}
		// Marks the wait process done as soon as loading ends, before the delay and spawn, so
		// script waiting on it resumes early.
		process.isDone = true;
		if (!(result.resource == null))
		{
			fDelay -= Time.time - fStartTime;
			if (fDelay > 1E-05f)
			{
				yield return StartCoroutine(GameFuncs.WaitForSeconds(fDelay));
			}
			// The resource is checked again after the delay.
			if (!(result.resource == null))
			{
				// Sprite Studio effects are scaled to 0.01 and get EffectSpriteStudio; the others
				// keep scale 1 and get EffectShuriken.
				bool isSpriteStudio = ConstData.Instance.effectResource[nID].isSpriteStudio;
				float fScale = 1f;
				if (isSpriteStudio)
				{
					fScale = 0.01f;
				}
				GameObject objEffect = UnityEngine.Object.Instantiate(result.resource) as GameObject;
				objEffect.name = name;
				objEffect.transform.parent = base.transform;
				Vector2 vector = ScriptPos2GamePos(pos);
				objEffect.transform.localPosition = new Vector3(vector.x, vector.y, 1f);
				objEffect.transform.localScale = new Vector3(fScale, fScale, 1f);
				objEffect.transform.localEulerAngles = new Vector3(0f, 0f, fRotation);
				objEffect.SetLayerChildAll(base.gameObject, 10);
				if (isSpriteStudio)
				{
					objEffect.AddComponent<EffectSpriteStudio>();
				}
				else
				{
					objEffect.AddComponent<EffectShuriken>();
				}
			}
		}
	}

	/// <summary>
	/// Returns at once; the process object is shared with the coroutine, which sets isDone when
	/// loading finishes.
	/// </summary>
	public ScriptData.Tag_Base.ProcessData_WaitProcess CreateEffect(string name, int nID, Vector2 pos, float fRotation, float fDelay)
	{
		ScriptData.Tag_Base.ProcessData_WaitProcess process = new ScriptData.Tag_Base.ProcessData_WaitProcess();
		StartCoroutine(CreateEffectCoroutine(name, nID, pos, fRotation, fDelay, process));
		return process;
	}

	/// <summary>
	/// Wired as the receiver of both fades. It records the tap in fadeTap and sends OnClickFade to
	/// the child named in fadeClickReciever, doing nothing if that child is gone.
	/// </summary>
	public void OnClickFade()
	{
		fadeTap = true;
		if (fadeClickReciever != null)
		{
			GameObject objReciever = base.gameObject.FindFromNameInChild(fadeClickReciever);
			if (objReciever != null)
			{
				objReciever.SendMessage("OnClickFade", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Reuses or creates and opens the single tutorial input box and marks it as script-driven on
	/// every call.
	/// </summary>
	public ScriptInputBox GetTutorialInputBox()
	{
		GameObject objInputBox = base.gameObject.FindFromNameInChild("TutorialInputBox");
		if (objInputBox == null)
		{
			objInputBox = (UnityEngine.Object.Instantiate(ScriptController.Instance.objectTutorialInputBox) as GameObject);
			objInputBox.name = "TutorialInputBox";
			objInputBox.transform.parent = base.transform;
			objInputBox.Open();
		}
		ScriptInputBox scriptInputBox = objInputBox.GetComponent<ScriptInputBox>();
		scriptInputBox.isScript = true;
		return scriptInputBox;
	}

	/// <summary>
	/// Closes rather than destroys the box; what Close does is left to that helper.
	/// </summary>
	public void DestroyTutorialInputBox()
	{
		GameObject objInputBox = base.gameObject.FindFromNameInChild("TutorialInputBox");
		if (objInputBox != null)
		{
			objInputBox.Close();
		}
	}

	/// <summary>
	/// Single-instance popup, opened only when it is newly created.
	/// </summary>
	public ScriptPop GetPopMessage()
	{
		GameObject objPopMessage = base.gameObject.FindFromNameInChild("PopMessage");
		if (objPopMessage == null)
		{
			objPopMessage = (UnityEngine.Object.Instantiate(ScriptController.Instance.objectPopMessage) as GameObject);
			objPopMessage.name = "PopMessage";
			objPopMessage.transform.parent = base.transform;
			objPopMessage.Open();
		}
		return objPopMessage.GetComponent<ScriptPop>();
	}

	public void DestroyPopMessage()
	{
		GameObject objPopMessage = base.gameObject.FindFromNameInChild("PopMessage");
		if (objPopMessage != null)
		{
			objPopMessage.Close();
		}
	}

	public GameObject GetBackImageObject()
	{
		return base.gameObject.FindFromNameInChild("BackImage");
	}

	/// <summary>
	/// Acts only on a real state change and never after a skip was chosen; the button is created
	/// once, parented here at depth 1, and reports presses to this object.
	/// </summary>
	public void EnableSkip(bool isEnable)
	{
		if (!m_isSkipSelected && m_isEnableSkip != isEnable)
		{
			m_isEnableSkip = isEnable;
			if (m_isEnableSkip)
			{
				if (m_objSkipButton == null)
				{
					m_objSkipButton = (UnityEngine.Object.Instantiate(prefabSkipButton) as GameObject);
					m_objSkipButton.name = "Skip";
					m_objSkipButton.ToChildObject(base.gameObject);
					m_objSkipButton.transform.localPosition = new Vector3(0f, 0f, 1f);
					m_objSkipButton.transform.localScale = Vector3.one;
					m_objSkipButton.GetComponent<ScriptSkipButton>().objReciever = base.gameObject;
				}
			}
			else if (m_objSkipButton != null)
			{
				UnityEngine.Object.Destroy(m_objSkipButton);
				m_objSkipButton = null;
			}
		}
	}

	/// <summary>
	/// Buttons appear only after the tutorial is finished; the history button is also limited to an
	/// unparented instance. Disabling removes both without any tutorial or parent check.
	/// </summary>
	public void EnableMessageFeature(bool isEnable)
	{
		if (isEnable)
		{
			float fPosX = 2.4f;
			float fPosY = -4.5f;
			float fStepX = -0.9f;
			if (ProgressManager.IsTutorialFinished())
			{
				if (m_objStoryOptionButton == null)
				{
					m_objStoryOptionButton = (UnityEngine.Object.Instantiate(prefabStoryOptionButton) as GameObject);
					m_objStoryOptionButton.ToChildObject(base.gameObject);
					m_objStoryOptionButton.transform.localPosition = new Vector3(fPosX, fPosY, 1f);
					m_objStoryOptionButton.transform.localScale = Vector3.one;
					m_objStoryOptionButton.FindFromNameInChild("Text").ChangeText("設定".Localize());
					ScriptEmptyButton scriptOptionButton = m_objStoryOptionButton.GetComponent<ScriptEmptyButton>();
					scriptOptionButton.objReciever = base.gameObject;
					scriptOptionButton.nType = 3;
					// The history button is placed one step left (2.4 - 0.9 = 1.5) only when the
					// option button is created in this same call.
					fPosX += fStepX;
				}
				if (base.gameObject.transform.parent == null && m_objTalkHistoryButton == null)
				{
					m_objTalkHistoryButton = (UnityEngine.Object.Instantiate(prefabTalkHistoryButton) as GameObject);
					m_objTalkHistoryButton.ToChildObject(base.gameObject);
					m_objTalkHistoryButton.transform.localPosition = new Vector3(fPosX, fPosY, 1f);
					m_objTalkHistoryButton.transform.localScale = Vector3.one;
					m_objTalkHistoryButton.FindFromNameInChild("Text").ChangeText("履歴".Localize());
					ScriptEmptyButton component2 = m_objTalkHistoryButton.GetComponent<ScriptEmptyButton>();
					component2.objReciever = base.gameObject;
					component2.nType = 2;
				}
			}
		}
		else
		{
			if (m_objStoryOptionButton != null)
			{
				UnityEngine.Object.Destroy(m_objStoryOptionButton);
				m_objStoryOptionButton = null;
			}
			if (m_objTalkHistoryButton != null)
			{
				UnityEngine.Object.Destroy(m_objTalkHistoryButton);
				m_objTalkHistoryButton = null;
			}
		}
	}

	/// <summary>
	/// Button presses are ignored while a talk history list is open, found by its clone name.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		GameObject obj = base.gameObject.FindFromNameInChild("TalkHistoryList(Clone)");
		if (obj == null)
		{
			// Sets m_isSkipPopup while a dialog is up. A flashback offers yes, no or a third
			// choice; during the tutorial a third choice leads to a full-skip flow; otherwise a
			// plain yes or no is asked.
			if (name == "Skip" && !m_isSkipSelected)
			{
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				m_isSkipPopup = true;
				if (ScriptController.Instance.m_isFlashback)
				{
					yield return StartCoroutine(yesNo.YesNoOther("会話をスキップします。\nよろしいですか？".Localize(), "回想選択に戻る".Localize()));
				}
				else if (!ProgressManager.IsTutorialFinished())
				{
					// Loops until the first dialog returns without its extra choice, or until a
					// full tutorial skip is confirmed; a no on the second dialog, or a cancelled
					// name input, goes back to the first dialog.
					while (true)
					{
						yield return StartCoroutine(yesNo.YesNoOther("会話をスキップします。\nよろしいですか？\n\n※「攻略履歴」で後からでも\n確認できます".Localize(), "チュートリアル全スキップ".Localize()));
						if (!yesNo.isOther)
						{
							break;
						}
						yield return StartCoroutine(yesNo.YesNo("チュートリアルを全スキップ\nします。\nよろしいですか？\n\n※ストーリーは「攻略履歴」で\n後からでも確認できます".Localize()));
						if (yesNo.isYes)
						{
							bool bInputName = false;
							// With the player name equal to this literal, a name must be entered
							// and confirmed before the full skip proceeds; any other name passes
							// directly.
							if (GameData.Instance.selfData.name == "主人公")
							{
								ScriptInputBox.Blocked scriptInputBox = new ScriptInputBox.Blocked();
								yield return StartCoroutine(scriptInputBox.InputText());
								if (scriptInputBox.isDecide)
								{
									bInputName = true;
								}
							}
							else
							{
								bInputName = true;
							}
							if (bInputName)
							{
								GameWorkData.Instance.isSkipTutorial = true;
								break;
							}
						}
					}
				}
				else
				{
					yield return StartCoroutine(yesNo.YesNo("会話をスキップします。\nよろしいですか？".Localize()));
				}
				// isYes here is from the last dialog shown: either the first dialog's yes, or the
				// yes that confirmed the full skip.
				if (yesNo.isYes)
				{
					m_isSkipSelected = true;
					if (m_objSkipButton != null)
					{
						UnityEngine.Object.Destroy(m_objSkipButton);
						m_objSkipButton = null;
					}
					// A full tutorial skip is sent to the server; on success game data is replaced
					// from the reply, one search entry is queued and the flag is cleared. On
					// failure the flag stays set, and the fade and skip still run.
					if (GameWorkData.Instance.isSkipTutorial)
					{
						AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SkipTutorial, NetworkRecieveData_SkipTutorial>(new NetworkSendData_SkipTutorial()));
						yield return process.WaitEnd();
						if (process.isSuccess)
						{
							AsyncProcess_ResultData_Network<NetworkRecieveData_SkipTutorial> asyncProcess_ResultData_Network = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SkipTutorial>;
							GameData.Instance.RecieveData(asyncProcess_ResultData_Network.recieveData.gd);
							GameWorkData.Instance.SearchOpen = new SearchOpenData[1];
							GameWorkData.Instance.SearchOpen[0] = new SearchOpenData
							{
								nID = 2,
								nBannerID = 1
							};
							GameWorkData.Instance.isSkipTutorial = false;
						}
					}
					yield return StartCoroutine(SkipFadeOut());
					ScriptController.Instance.Skip();
				}
				else if (yesNo.isOther)
				{
					m_isSkipSelected = true;
					if (m_objSkipButton != null)
					{
						UnityEngine.Object.Destroy(m_objSkipButton);
						m_objSkipButton = null;
					}
					GameController.Instance.SceneReply_ForceFinishStoryFlashback();
					yield return StartCoroutine(SkipFadeOut());
					ScriptController.Instance.Skip();
				}
				m_isSkipPopup = false;
			}
			else if (name == "TalkHistory")
			{
				// The history list opens only when there is recorded talk history.
				if (ScriptController.Instance.m_cStoryTalkHistory != null && ScriptController.Instance.m_cStoryTalkHistory.Count > 0)
				{
					obj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/TalkHistoryList")) as GameObject);
					obj.transform.parent = base.gameObject.transform;
					m_objTalkHistoryList = obj;
				}
			}
			else if (name == "StoryOption")
			{
				obj = (UnityEngine.Object.Instantiate(prefabStoryOption) as GameObject);
				obj.transform.parent = base.gameObject.transform;
				// The option page is opened on its last page and kept in m_objStoryOption.
				obj.GetComponent<PageOption>().LastPage();
				m_objStoryOption = obj;
			}
		}
	}

	/// <summary>
	/// Fades a black overlay from transparent to opaque over about one second at sorting order 500,
	/// drawn above the fades; the overlay is left in place. The prefab scale is read before
	/// attaching and set again after.
	/// </summary>
	private IEnumerator SkipFadeOut()
	{
		GameObject obj = UnityEngine.Object.Instantiate(prefabSkipFadeOut) as GameObject;
		Vector3 scaleOrg = obj.transform.localScale;
		obj.ToChildObject(base.gameObject);
		obj.transform.localPosition = new Vector3(0f, 0f, 1f);
		obj.transform.localScale = scaleOrg;
		KTUISimpleColor colorScript = obj.GetComponent<KTUISimpleColor>();
		obj.GetComponent<Renderer>().sortingOrder = 500;
		float fAlpha = 0f;
		// Stops at 0.99 so floating point steps cannot leave it one frame short, then forces full
		// opacity.
		while (fAlpha < 0.99f)
		{
			fAlpha += Time.deltaTime / 1f;
			if (fAlpha > 1f)
			{
				fAlpha = 1f;
			}
			colorScript.color = new Color(0f, 0f, 0f, fAlpha);
			yield return null;
		}
		colorScript.color = new Color(0f, 0f, 0f, 1f);
	}

	public void Awake()
	{
		COMPONENTS.Add(this);
	}

	/// <summary>
	/// When this is the controller's current object, the reference is cleared and the controller is
	/// asked to create a new one; the instance always leaves COMPONENTS.
	/// </summary>
	public void OnDestroy()
	{
		if (ScriptController.Instance.m_cScriptObject == this)
		{
			ScriptController.Instance.m_cScriptObject = null;
			ScriptController.Instance.m_isCreateObjectMainRequest = true;
		}
		COMPONENTS.Remove(this);
	}
}
