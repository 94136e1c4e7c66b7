/// <summary>
/// Result of one run, sent to the server after a game.
/// </summary>
public class DGameResult
{
    public FinalGameScore finalScore;
    public float time;                                  // 게임 모드 별로 정의됨.
    public int coin;                                    // 누적 코인.
    public int remainHeartNum;                          // 남은 하트 수.
    public int star;                                    // 획득한 별 수
    public string mission = string.Empty;               // 완료한 미션 리스트
    public int rank = 1;                                // 순위
    public byte[] ghost;                                // 전송할 고스트 노드.
    public bool isDead;                                 // 죽은 상태로 게임 종료했는지?
    public string reviveMoney = "N";
    public string reviveWatch = "N";

    public int loopCount;
    public int comboMax;
    public string logCount;

    public int score
    {
        get{
            // Throws if Init has not set finalScore.
            return finalScore.score;
        }
    }

    public string actionLog = string.Empty;           // 사용한 아이템, Hit 횟수 등등.

    public void Init(FinalGameScore _score, float _time, int _coin, int _heartNum)
    {
        finalScore = _score;

        time = _time;
        coin = _coin;
        remainHeartNum = _heartNum;
    }

    public void AppendActionLog(string _log)
    {
        if (string.IsNullOrEmpty(actionLog))
            actionLog = _log;
        else
            actionLog += "[/]" + _log;
    }
}
