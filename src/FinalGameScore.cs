/**
 * 게임의 최종 스코어를 산출합니다.
 */
public class FinalGameScore {
	public int gameScore;
	public int bonusScore;
	public int heartScore;



	public FinalGameScore() {
	}

	/// <summary>
	/// Sum of the three parts, recomputed on every read.
	/// </summary>
	public int score {
		get { return gameScore + bonusScore + heartScore; }
	}
}
