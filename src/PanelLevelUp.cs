/*
 * Level-up popup whose labels come from a JSON object string with level and score keys; closing
 * destroys it with a tween.
 */
using MiniJSON;
using System.Collections.Generic;

public class PanelLevelUp : BasePanel
{
    public UILabel lblLevel;
    public UILabel lblFruitScore;

    public void Init(string _json)
    {
        var _data = Json.Deserialize(_json.Trim()) as Dictionary<string, object>;
        lblLevel.text = _data["level"].ToString();
        lblFruitScore.text = _data["score"].ToString();
    }

    public void OnClickClose()
    {
        DestroyWithTween();
    }
}
