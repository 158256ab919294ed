/*
 * Copies the sorting layer and order into public fields each frame so they can be inspected.
 * Without a Renderer, it reads them from a SetSortingLayer component instead.
 */
using UnityEngine;

public class _DebugShowSortingLayer : MonoBehaviour {

	public string sortingLayer;
	public int orderInLayer = 0;

	// Update is called once per frame
	void Update () {
		Renderer r = GetComponent<Renderer>();
		if(r != null) {
			this.sortingLayer = r.sortingLayerName;
			this.orderInLayer = r.sortingOrder;
		}else if(GetComponent<SetSortingLayer>() != null) {
			this.sortingLayer = GetComponent<SetSortingLayer>().SortingLayer;
			this.orderInLayer = GetComponent<SetSortingLayer>().OrderInLayer;
		}
	}

}
