using DG.Tweening;
using UnityEngine;

public class WaypointPath : MonoBehaviour 
{  
    public bool isClosed = false;

    /// <summary>
    /// Inspector slider limits this to 0 through 600; values set from script are not clamped.
    /// </summary>
    [Range(0f, 600f)]
    public float duration;
    public bool isRelative = true;
    public PathType pathType = PathType.CatmullRom;
    /// <summary>
    /// Only clamped in the Inspector, from 0 to 999.
    /// </summary>
    [Range(0, 999)]
    public int loopCount = 1;
    public LoopType loopType = LoopType.Yoyo;
    /// <summary>
    /// Starts with two points at the origin until edited in the Inspector.
    /// </summary>
    public Vector3[] points = new Vector3[2];

    public Vector3[] pathPointsInternal { get; private set; }
    public Vector3 relativeOffset {get; private set;}
    
    /// <summary>
    /// Returns an array of points to assign to your DOTween path from this class's properties.
    /// </summary>
    public Vector3[] MakePlugVector3Path()
    {
        // Hands back the same array, not a copy, so changes made by the caller show up in this
        // component.
        return points;
    }
}
