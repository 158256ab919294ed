/*
 * Splits a text into lines measured with the Normal font and adds each line, as an instance of
 * prefabTextLine, to page 0 of a KTUIList. SetText rebuilds the list only when the text differs,
 * and OnStart builds it once.
 */
using UnityEngine;

public class PCBrowserTextArea : ExMonoBehaviour 
{
	public KTUIList		list;
	public GameObject	prefabTextLine;
	public GameObject	range;
	public int			max_charnum_per_line;
	public Vector2		text_line_size;

	private string		text	=	string.Empty;	

	protected override void OnAwake () 
	{
		base.OnAwake();
	}

	// Use this for initialization
	protected override void OnStart () 
	{
		base.OnStart();
		SetupArea();
	}
	
	// Update is called once per frame
	protected override void OnUpdate () 
	{	
		base.OnUpdate();
	}

	public void		SetText(string s)
	{
		if(text != s)
		{
			text = s;
			SetupArea();
		}
	}
	public void		SetLayer(LayerID layer)
	{
		gameObject.layer = (int)layer;
		if(list != null)
		{
			list.gameObject.layer = (int)layer;
		}
	}
	public void		SetBound(float x, float y, float width, float height)
	{
		if(range != null)
		{
			KTUIBoundObject uiBoundObject = range.GetComponent<KTUIBoundObject>();
			if(uiBoundObject != null)
			{
				uiBoundObject.bound = new Rect(x, y, width, height);
			}
		}
	}

	/// <summary>
	/// Clears the list first, so an empty text, a zero max_charnum_per_line or a missing font
	/// leaves it empty. Apart from that zero check, max_charnum_per_line is not used here.
	/// </summary>
	private void			SetupArea()
	{
		list.DeleteAllItems();
		if(max_charnum_per_line == 0)
		{
			return;
		}

		FontDataSet fontDataSet = FontReader.Instance.Get(FontType.Normal);
		if(null == fontDataSet) return;

		int nStartIndex = 0;
		while(nStartIndex < text.Length)
		{
			string addStr = string.Empty;

			// The width limit is text_line_size.x * 150, rounded; e.g. 4 gives 600.
			int idx = fontDataSet.GetLineStringLength(text, nStartIndex, Mathf.RoundToInt(text_line_size.x * 1.5f * 100f), true);
			addStr = text.Substring(nStartIndex, idx);
			// Newlines are removed after the split, so a line break counted by the measure is not
			// drawn.
			addStr = addStr.Replace("\n", string.Empty);

			SetupLine(addStr);

			nStartIndex += idx;
			// If the measure returns 0, one character is skipped so the loop always moves forward.
			if (idx == 0)
			{
				nStartIndex += 1;
			}
		}
	}

	private void			SetupLine(string text_line)
	{
		GameObject obj = (GameObject)Instantiate(prefabTextLine);
		KTUIDrawFont uiDrawFont	=	obj.GetComponent<KTUIDrawFont>();
		if(uiDrawFont != null)
		{
			uiDrawFont.cTextRect = text_line_size;
			uiDrawFont.Text = text_line;
		}
		list.AddListItem(obj, 0);
	}
}
