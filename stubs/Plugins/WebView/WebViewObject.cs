// Stands in for unity-webview's WebViewObject (a native browser view over the game). State only: it keeps
// the callback, URL, margins and visibility; no page is loaded or shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public Action<string> callback;
	public string url;
	public int marginLeft, marginTop, marginRight, marginBottom;
	public bool visibility;

	public void Init(Action<string> cb) { callback = cb; }
	public void LoadURL(string url) { this.url = url; }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void SetVisibility(bool v) { visibility = v; }
}
