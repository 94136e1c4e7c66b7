/*
 * At start, scales uniformly by screen width over a 16:9 width, so 2400×1080 gives 1.25.
 */
using UnityEngine;
/// <summary>
/// 摄像机大小自适应
/// </summary>
public class ZoomToFitScreen : MonoBehaviour {
	void Start ()
    {
  	    var factor = Screen.width / (Screen.height * 16f / 9f);
	    transform.localScale = new Vector3 (factor, factor, factor);
	}	
}
