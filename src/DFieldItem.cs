using System.Collections.Generic;
using UnityEngine;

// 활성화된 필드 아이템을 정의하는 DTO.
public class DFieldItem
{
    /// <summary>
    /// All three keys are required; a missing one throws.
    /// </summary>
    public DFieldItem(Dictionary<string, object> _json)
    {
        // ex: {"id":1,"r":10,"d":3,"cnt":0}
        type = (TYPE_ITEM)int.Parse(_json["id"].ToString());
        ratioF.Reset(int.Parse(_json["r"].ToString()));
        durationF.Reset(int.Parse(_json["d"].ToString()));
    }

    public TYPE_ITEM type { get; private set; }                                         // 고유 ID
    public int ratio { get { return ratioF.Get(); } }                                   // 드롭 확률
    public int duration { get { return durationF.Get(); } }                             // 유효 시간

    /// <summary>
    /// Tamper-resistant storage; only Reset writes a value.
    /// </summary>
    private SafeInt ratioF = new SafeInt();                                             // 드롭 확률
    private SafeInt durationF = new SafeInt();                                          // 유효 시간
}
