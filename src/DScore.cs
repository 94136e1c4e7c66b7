/*
 * Reads one score from JSON: "id" selects the score type and "sa" the value, which is kept in a
 * SafeInt and exposed read-only. Both keys are required.
 */
using System.Collections.Generic;

public class DScore
{
    public TYPE_SCORE type { get; private set; }
    SafeInt scoreF = new SafeInt();
    public int score { get { return scoreF.Get(); } }

    public DScore(Dictionary<string, object> _json)
    {
        type = (TYPE_SCORE)int.Parse(_json["id"].ToString());
        scoreF.Reset(int.Parse(_json["sa"].ToString())); 
    }
}
