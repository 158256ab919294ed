/*
 * Stores a GameObject together with a Rect marking the area it may move in; it has no behaviour of
 * its own.
 */
using UnityEngine;

public class KTUIBoundObject : MonoBehaviour
{
    public GameObject boundObject;
    public Rect bound;//移動できるエリア

    public KTUIBoundObject()
    {

    }
}
