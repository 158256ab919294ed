/*
 * Base class for dialog list items that carry typed data; setting itemData calls the
 * OnChangeItemData hook in the subclass. Its fields point to optional child objects for the
 * selection highlight, number text and disabled texts and overlay, and each method checks them for
 * null before switching their active state and renderers. Disable and DisableSp change nothing
 * unless buttonScript is set, while DisableIgnoreButton leaves the button alone and Enable hides
 * the overlays in any case.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// アイテムリストのベースクラス
//------------------------------------------------------------------------------
public abstract class SelectDlgItemBase<DlgItemData> : MonoBehaviour 
{

	public GameObject objFlashOnPush;
    	public GameObject[] objIgnoreDisable;
	public GameObject objDisabler;
	public GameObject objDisableText;
	public GameObject objDisableSpText;
	public GameObject objSelected;
	public GameObject objSelectedText;
	public GameObject objNormalText;
    	public GameObject objShowCheck;
    	public string emptyString;

	/// <summary>
	/// When true, Enable leaves the button disabled.
	/// </summary>
	protected bool bForceDisable = false;

	public KTUIButton buttonScript
	{
		get;
		set;
	}

	private DlgItemData __itemData;
	public DlgItemData itemData
	{
		get
		{
			return __itemData;
		}
		set
		{
			// The value is stored before the hook runs, so OnChangeItemData reads the new data.
			__itemData = value;
			OnChangeItemData();
		}
	}

	protected virtual void OnChangeItemData()
	{
	}

	void Awake()
	{
		AwakeBase();
	}

	/// <summary>
	/// Hides the four text objects at start; it is protected so subclasses can call it from their
	/// own setup.
	/// </summary>
	protected void AwakeBase()
	{
        	if(objSelectedText != null)
		{
			objSelectedText.SetActive(false);
		}
        	if(objDisableText != null)
		{
			objDisableText.SetActive(false);
		}
        	if(objDisableSpText != null)
		{
			objDisableSpText.SetActive(false);
		}
        	if(objNormalText != null)
		{
			objNormalText.SetActive(false);
		}
	}

	/// <summary>
	/// -1 means no number is shown; a value above 0 is the number shown in objSelectedText.
	/// </summary>
	public int nSelectNumber = -1;
	protected bool NoMultiNumber = false;

	/// <summary>
	/// With objSelectedText present, a number above 0 (given now or stored before) switches every
	/// child renderer of objSelected and turns on a "PushAnime" child; otherwise only objSelected's
	/// own renderer changes. The number is then cleared and kept only if it is above 0 and
	/// NoMultiNumber is false; e.g. Selected(true, 3) shows "3".
	/// </summary>
	public void Selected(bool isSelected, int Number=-1)
	{
        	if(objSelectedText != null)
		{
			if(objSelected != null)
			{
		        	if(Number > 0 || nSelectNumber > 0)
				{
					objSelected.EnableRendererChildAll(isSelected);
                    			GameObject pushAnime = objSelected.FindFromNameInChild("PushAnime");
                    			if(pushAnime != null)//add push anime for select
                    			{
                        				pushAnime.GetComponent<Renderer>().enabled = true;
                    			}
				}
				else
				{
					objSelected.GetComponent<Renderer>().enabled = isSelected;
				}
			}

			objSelectedText.GetComponent<Renderer>().enabled = isSelected;
			objSelectedText.SetActive(isSelected);

			nSelectNumber = -1;
			if(NoMultiNumber == false && Number > 0)
			{
				objSelectedText.ChangeText(Number.ToString());
				nSelectNumber = Number;
			}
		
		}
		else if(objSelected != null)
		{
			objSelected.GetComponent<Renderer>().enabled = isSelected;
		}

		OnSelected(isSelected);
	}

	public void ToggleSelected()
	{
		// Without objSelected, isSelected is false, so the toggle then always selects.
		int isSelect = isSelected() ? 0 : 1;
		Selected(System.Convert.ToBoolean(isSelect));
	}
	public bool isSelected()
	{
		return objSelected != null && objSelected.GetComponent<Renderer>().enabled;
	}

	/// <summary>
	/// A text shows objDisableText and hides the special text; null hides both.
	/// </summary>
	public void Disable(string text = null)
	{
		if(buttonScript != null)
		{
			buttonScript.disable = true;
			if(objDisableText != null)
			{
				if(text != null)
				{
					objDisableText.ChangeText(text);
					objDisableText.SetActive(true);
					objDisableText.GetComponent<Renderer>().enabled = true;

					if(objDisableSpText != null)
					{
						objDisableSpText.SetActive(false);
						objDisableSpText.GetComponent<Renderer>().enabled = false;
					}
				}
				else
				{
					objDisableText.SetActive(false);
					objDisableText.GetComponent<Renderer>().enabled = false;
					if(objDisableSpText != null)
					{
						objDisableSpText.SetActive(false);
						objDisableSpText.GetComponent<Renderer>().enabled = false;
					}
				}
			}
		}
	}

	public void DisableSp(string text = null)
	{
		if(buttonScript != null)
		{
			buttonScript.disable = true;
			if(objDisableSpText != null)
			{
				if(text != null)
				{
					objDisableSpText.ChangeText(text);
					if(objDisableText != null)
					{
						objDisableText.SetActive(false);
						objDisableText.GetComponent<Renderer>().enabled = false;
					}
					objDisableSpText.SetActive(true);
					objDisableSpText.GetComponent<Renderer>().enabled = true;
				}
				else
				{
					if(objDisableText != null)
					{
						objDisableText.SetActive(false);
						objDisableText.GetComponent<Renderer>().enabled = false;
					}
					objDisableSpText.SetActive(false);
					objDisableSpText.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Prefers objDisableSpText and falls back to objDisableText; a null text empties and hides it.
	/// objDisabler is shown in both cases.
	/// </summary>
	public void DisableIgnoreButton(string text = null)
	{
       if (objDisableSpText != null)
		{
					objDisableSpText.ChangeText(text != null ? text : string.Empty);
					if(objDisableText != null)
					{
						objDisableText.SetActive(false);
						objDisableText.GetComponent<Renderer>().enabled = false;
					}
            					objDisableSpText.SetActive(text != null);
					objDisableSpText.GetComponent<Renderer>().enabled = text != null;
				}
		else if(objDisableText != null)
		{
			objDisableText.ChangeText(text != null ? text : string.Empty);
			objDisableText.SetActive(text != null);
			objDisableText.GetComponent<Renderer>().enabled = text != null;
		}

		if(objDisabler != null)
		{
            			objDisabler.SetActive(true);
            			SpriteRenderer spriteRenderer = objDisabler.GetComponent<SpriteRenderer>();
			if(spriteRenderer)
			{
				spriteRenderer.enabled = true;
			}
		}
	}

	public void ShowNormalText(bool isShow, string text)
	{
		if(objNormalText != null)
		{
			objNormalText.SetActive(isShow);
			objNormalText.EnableRendererChildAll(isShow);
			// A null text keeps the current text.
			if(text != null)
			{
				objNormalText.ChangeText(text);
			}
		}
	}

	public void Enable()
	{
		if(buttonScript != null)
		{
			if(bForceDisable == false)
			{
				buttonScript.disable = false;
			}
		}

		if(objDisableText != null)
		{
			objDisableText.SetActive(false);
			objDisableText.GetComponent<Renderer>().enabled = false;
		}
		if(objDisableSpText != null)
		{
			objDisableSpText.SetActive(false);
			objDisableSpText.GetComponent<Renderer>().enabled = false;
		}
		if(objDisabler != null)
		{
			objDisabler.SetActive(false);
		}
	}

	/// <summary>
	/// Returns true by default; subclasses may override it.
	/// </summary>
	public virtual bool isNeedUpdate(object data = null)
	{
		return true;
	}

	public void UpdateItem()
	{
		OnChangeItemData();
	}

	public virtual void ItemNameChange(string text = null)
	{
	}

	public virtual void OnSelected(bool isSelected)
	{
	}
}
