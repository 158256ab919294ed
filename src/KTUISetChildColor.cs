/*
 * Pushes one colour to every descendant of this object, but not to the object itself, through
 * SetObjectColor. Setting color marks a change; the next Start or Update walks the hierarchy
 * recursively once and clears the flag, so later frames do nothing until the colour is set again.
 */
using UnityEngine;

[ExecuteInEditMode]
public class KTUISetChildColor : MonoBehaviour {

    //色変更フラグ
    private bool isColorChange = true;

    [SerializeField]
    private Color __color = Color.white;

    public KTUISetChildColor()
    {

    }

	//色
	public Color color
	{
		get { return __color; }
		set
		{
			__color = value;
            isColorChange = true;
		}
	}

    void Start()
    {
        UpdateColor();
    }
    void Update()
    {
        UpdateColor();
    }

    void UpdateColor()
    {
        if (isColorChange)
        {
            OnChangeColor(transform);
            isColorChange = false;
        }
    }

    void OnChangeColor(Transform parent)
    {
        foreach (Transform child in parent)
        {
            child.gameObject.SetObjectColor(color);
            OnChangeColor(child);
        }
    }
}
