/*
 * Attendance reward: a DReward plus its order and whether it was claimed ("get" equal to "1").
 * Both keys are required.
 */
using System.Collections.Generic;
using UnityEngine;


public class DAttend : DReward
{
    public int order;
    public bool earned;

    public DAttend(Dictionary<string, object> _json) : base(_json) { }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);

        order = int.Parse(_json["order"].ToString());
        earned = _json["get"].ToString() == "1" ? true : false;
    }
}
