// Stand-in for unity-webview's WebViewObject: keeps its state and history, logs the pages it is asked to show.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour {
	Action<string> started;
	readonly List<string> history = new List<string>();
	bool visible;
	int left, top, right, bottom;

	public void Init(Action<string> cb, bool ld, string ua, Action<string> started, Action<string> hooked, bool transparent) {
		this.started = started;
	}

	public void LoadURL(string url) {
		Debug.Log("WebViewObject.LoadURL " + url);
		history.Add(url);
		// Nothing loads here and started is called at once, while unity-webview calls it when its
		// native page begins loading.
		started?.Invoke(url);
	}

	public void SetMargins(int left, int top, int right, int bottom) {
		this.left = left; this.top = top; this.right = right; this.bottom = bottom;
	}

	public void SetVisibility(bool v) { visible = v; }

	public bool CanGoBack() => history.Count > 1;

	public void GoBack() {
		if (CanGoBack()) history.RemoveAt(history.Count - 1);
	}
}
