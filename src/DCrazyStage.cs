/*
 * Holds a crazy-mode stage's id, heart count and map. The JSON constructor and later UpdateByJson
 * calls overwrite only the keys that are present, so missing keys keep their earlier values.
 */
using System.Collections.Generic;

public class DCrazyStage
{
    /// <summary>
    /// Sets only the id; heart stays 0 and map stays null until UpdateByJson supplies them.
    /// </summary>
    public DCrazyStage(int _id)
    {
        id = _id;
    }

    public DCrazyStage(Dictionary<string, object> _json)
    {
        UpdateByJson(_json);
    }

    public int id { get; private set; }
    public int heart { get; private set; }
    public DMap map { get; private set; }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("id"))
            id = int.Parse(_json["id"].ToString());

        if (_json.Has("heart"))
            heart = int.Parse(_json["heart"].ToString());

        if (_json.Has("map"))
            map = new DMap(_json["map"] as Dictionary<string, object>);
    }
}
