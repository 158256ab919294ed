/*
 * Placeholder for a list entry: the first time it becomes visible, it asks its root object to
 * build the real item, and after that it shows or hides that item as its renderer's visibility
 * changes. Unity's OnBecameVisible and OnBecameInvisible callbacks record visibility, and Update
 * applies it.
 */
#region

using UnityEngine;

#endregion

public class ListItemDummy : MonoBehaviour
{
    #region 変数

    // Variables that can be set from the inspector
    [HideInInspector]
    public GameObject objRoot;
    [HideInInspector]
    public object data;
    [HideInInspector]
    public GameObject objChild;

    // Variables used internally
    bool isVisible = false;
    bool isVisibleInside = false;
    /// <summary>
    /// Update ignores its first two frames; visibility recorded during them is applied afterwards.
    /// </summary>
    int nCounter = 2;

    bool isRecoverZ;
    float transZ;

    #endregion

    void Update()
    {
        if (nCounter > 0)
        {
            nCounter--;
            return;
        }

        if (isRecoverZ == true)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transZ);
            isRecoverZ = false;
        }

        if (isVisible != isVisibleInside)
        {
            if (isVisible == true && objChild == null)
            {
                transform.localScale = Vector3.one;
                // The request passes this dummy, so the receiver can read data and set objChild;
                // the current z is saved and the dummy is pushed far along z until the next Update
                // restores it.
                objRoot.SendMessage("CreateListItemRequest", this, SendMessageOptions.DontRequireReceiver);
                transZ = transform.localPosition.z;
                isRecoverZ = true;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 100000f);
            }
            if (objChild != null)
            {
                objChild.SetActive(isVisible);
            }
            isVisibleInside = isVisible;
        }
    }

    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }
}
