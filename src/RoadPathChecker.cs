/*
 * Tracks the car's progress along an optional road path, given as '@'-separated
 * 'position|direction' entries, and holds the current target point and rotation. Update only
 * measures the distance to the current target; the index moves only through SetPathIndex or Reset.
 * Both of those also retarget past the finish sign when the target sits on it. Actor cars announce
 * path setup and each arrival through G.ED.
 */
using UnityEngine;

public class RoadPathChecker
{
    CarControl ctlCar;

    int[] dirList;

    [System.NonSerialized]
    public bool isEndPos;

    bool hasPath;
    int total;
    int idx;
    float dist;
    Vector3 targetPos;
    Quaternion targetRot;

    // ctor
    public RoadPathChecker(CarControl _ctlCar, string _path)
    {
        ctlCar = _ctlCar;

        // An empty path leaves hasPath false, so Update and Reset do nothing and score returns 0.
        if (!string.IsNullOrEmpty(_path))
        {
            string[] paths = _path.Split('@');
            System.Collections.Generic.List<Vector3> posList = new System.Collections.Generic.List<Vector3>();
            System.Collections.Generic.List<int> dirLst = new System.Collections.Generic.List<int>();
            for (int i = 0; i < paths.Length; i++)
            {
                string[] targetParts = paths[i].Trim().Split('|');
                posList.Add(targetParts[0].ToVector3());
                dirLst.Add(int.Parse(targetParts[1]));
            }
            pathList = posList.ToArray();
            dirList = dirLst.ToArray();
            hasPath = true;
            total = pathList.Length;
            idx = 0;
            dist = 0;
            targetPos = pathList[0];
            // Each entry's direction is an index into Constants.ROTATIONS.
            targetRot = Constants.ROTATIONS[dirList[0]];
        }
        else
            hasPath = false;

        if (hasPath && ctlCar.isActor)
            G.ED.DispatchEvent(EventCreator.RoadPathInit(total, ctlCar, this));
    }

    public Vector3[] pathList { get; private set; }

    public float score
    {
        // Remaining points times 100, plus the current distance. For example, 10 points at index 3
        // with 12.5 units left gives 712.5, so a lower score means further along the path.
        get { return hasPath ? (total - idx) * 100 + dist : 0; }
    }

    public int pathIdx
    {
        get { return idx; }
    }

    public Vector3 pos
    {
        get { return targetPos; }
    }

    public Quaternion rot
    {
        get { return targetRot; }
    }

    public Vector3 finalRoadPathPos
    {
        get { return pathList[pathList.Length - 1]; }
    }

    public void Update(Vector3 _pos)
    {
        if (!hasPath) return;
        dist = Vector3.Distance(_pos, targetPos);
    }

    public void Reset(int _roadPathIndex)
    {
        if (!hasPath) return;

        SetPathIndex(_roadPathIndex);
    }

    public void SetPathIndex(int _idx)
    {
        // Indices past the end are clamped to the last point.
        idx = Mathf.Min(total - 1, _idx);
        targetPos = pathList[idx];
        targetRot = Constants.ROTATIONS[dirList[idx]];
        // Positions are compared as rounded strings. A target sitting on the finish sign is moved
        // one direction step beyond it, facing the finish sign's rotation.
        isEndPos = ctlCar.ctlGame.mgrTrack.finishSignTransform.position.ToStringCodeRound()  ==  targetPos.ToStringCodeRound() ;

        if (isEndPos)
        {
            int curDirIdx = ctlCar.ctlGame.mgrTrack.finishSignTransform.rotation.ToDirIndex();
            targetPos += Constants.DIRECTIONS[curDirIdx];
            targetRot = Constants.ROTATIONS[curDirIdx];
        }

        if (ctlCar.isActor)
            G.ED.DispatchEvent(EventCreator.ArriveToRoadPath(idx));
    }
}
