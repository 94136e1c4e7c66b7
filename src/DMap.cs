using System.Collections.Generic;

// 서버에서 전달되는 스테이지 맵 구조를 구축하기 위한 DTO.
// id, file, hash 구조임.
public class DMap
{
    /// <summary>
    /// Each field stays null when its key is missing.
    /// </summary>
    public string id;
    public string file;
    public string hash;

    public DMap(Dictionary<string, object> _json)
    {
        if (_json.Has("id"))
            id = _json["id"].ToString();

        if (_json.Has("file"))
            file = _json["file"].ToString();

        if (_json.Has("hash"))
            hash = _json["hash"].ToString();
    }

    /// <summary>
    /// Copy constructor; the copy is independent of the source.
    /// </summary>
    public DMap(DMap _target)
    {
        id = _target.id;
        file = _target.file;
        hash = _target.hash;
    }
}
