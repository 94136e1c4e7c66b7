/*
 * Describes a race ghost: a user plus recorded ghost data, a file name, a time and a finished
 * flag. UpdateByJson first applies the base user fields. It then overrides carMid and petMid from
 * the ghost string and converts positive times from milliseconds to seconds.
 */
using System.Collections.Generic;

public class DUserGhost : DUser
{
    public List<string> ghostData;
    public string filename;
    public float time;
    public bool finished;

    public DUserGhost(string _uid) : base(_uid) { }
    public DUserGhost(string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus) : base(_pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus) { }
    public DUserGhost(string _uid, string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus) : base(_uid, _pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus) { }

    public override void UpdateByJson(Dictionary<string, object> _json)
    {
        base.UpdateByJson(_json);

        // ghostData is replaced on each update and stays empty when "ghost" is absent.
        ghostData = new List<string>();
        if (_json.Has("ghost"))
        {
            string ghost = _json["ghost"].ToString();
            // Segments are split on '@'. The second segment holds '|' fields, with the car at
            // index 1 and the pet at index 2. Later segments become ghost data. For example,
            // "x@a|7|3@s1@@s2" gives car 7, pet 3 and data [s1, s2]. Fewer than two segments or
            // three fields throws.
            string[] datas = ghost.Split('@');
            string[] custom = datas[1].Split('|');
            carMid = int.Parse(custom[1]);
            petMid = int.Parse(custom[2]);
            for (int i = 2; i < datas.Length; ++i)
            {
				if (string.IsNullOrEmpty(datas[i]))
				{
					continue;
				}
                ghostData.Add(datas[i]);
            }
        }

        // "file" and "time" are required on every update.
        filename = _json["file"].ToString();
        time = float.Parse(_json["time"].ToString());

        // For example, 61500 becomes 61.5. Zero or negative times are kept unchanged.
        if (this.time > 0)
        {
            this.time /= 1000f;
        }
    }

    /// <summary>
    /// Stores _time without dividing by 1000 and sets finished. DRaceStage's sort places finished
    /// ghosts first.
    /// </summary>
    public void SetFinish(float _time)
    {
        time = _time;
        finished = true;
    }
}
