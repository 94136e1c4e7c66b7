/*
 * Holds a stage-map block's stage ID, path order, usable flag and reward flag.
 */
using UnityEngine;

public class LobbyStageMapBlock : MonoBehaviour
{   
    public int StageID { get; set; }
    public int PathOrder { get; set; }
    public bool Usable { get; private set; }
    public bool Reward { get; private set; }

    public void Init (int _stageID, int _pathOrder, bool _usable)
    {
        // The three-argument form leaves Reward false.
        Init(_stageID, _pathOrder, _usable, false);
    }

    public void Init (int _stageID, int _pathOrder, bool _usable, bool _reward)
    {
        this.StageID = _stageID;
        this.PathOrder = _pathOrder;
        this.Usable = _usable;
        this.Reward = _reward;
    }
}
