/*
 * Applies a sorting layer name and order to this object's renderer and, when isChild is set, to
 * every descendant recursively. A descendant with its own SetSortingLayer is skipped together with
 * its whole subtree. The property setters only mark a change as pending; Start and every Update
 * apply it once and then clear the flag.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
	public			bool			isChild = false;
	public			bool			isLock = false;

	[SerializeField]
	private bool					isNeedUpdate = true;

	[SerializeField]
	private string					sortingLayer = "Default";
	[SerializeField]
	private int						orderInLayer = 0;

	public string									SortingLayer
	{
		get	{	return sortingLayer;	}
		set
		{
			if(sortingLayer != value) {
				sortingLayer = value;
				isNeedUpdate = true;
			}
		}
	}

	public int										OrderInLayer
	{
		get	{	return orderInLayer;	}
		set
		{
			if(orderInLayer != value) {
				orderInLayer = value;
				isNeedUpdate = true;
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		Setup();
	}
	
	// Update is called once per frame
	void Update()
	{
		Setup();
	}

	public void Setup()
	{
		if(isNeedUpdate) {
			// ソート情報

			if( sortingLayer == string.Empty ) {
				// An empty layer name only logs a warning; the renderer keeps its layer name, but
				// the order is still applied.
				Debug.LogWarning("SetSortingLayer:sortingLayer is Empty in '"+gameObject.GetFullName()+"'");
			}

			if(GetComponent<Renderer>() != null) {
				if( sortingLayer!=null && sortingLayer != string.Empty ) {
					GetComponent<Renderer>().sortingLayerName = sortingLayer;
				}
				GetComponent<Renderer>().sortingOrder = orderInLayer;
			}
			// 子供も設定
			if(isChild) {
				SetupChild(this.gameObject.transform);
			}

			isNeedUpdate = false;
		}
	}

	private void SetupChild( Transform trans )
	{
		foreach(Transform t in trans) {
			// 別途指定があるものはスキップ
			if(t.GetComponent<SetSortingLayer>() != null){
				continue;
			}

			if(t.GetComponent<Renderer>() != null) {
				// ソート情報
				if( sortingLayer!=null && sortingLayer != string.Empty ) {
					t.GetComponent<Renderer>().sortingLayerName = sortingLayer;
				}
				t.GetComponent<Renderer>().sortingOrder = orderInLayer;
			}

			SetupChild( t );
		}
	}

	// 子のソート値のみを更新する
	public void UpdateChildSortingLayer()
	{
		// 子供も設定
		if(isChild) {
			SetupChild(this.gameObject.transform);
		}
	}
}
