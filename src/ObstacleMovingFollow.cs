using UnityEngine;

/// <summary>
/// Tuning values only; the behavior that reads them lives outside this class.
/// </summary>
public class ObstacleMovingFollow : MonoBehaviour {
	public WELVANIXAnimation anim;

	public bool useBerserk		= true;
	public int actionFailCount	= 3;
	public float berserkProb	= 0.65f; // 미친 듯이 달려들 확률
	public float berserkTimeScale = 2.0f; // 정상속도의 n배
	public float berserkDuration = 1.0f; // n초 동안 달려듬

	public bool useLazy			= true;
	public float lazyDistance	= 1.4f; // 차와의 거리가 n 이하
	public float lazyProb		= 0.65f; // 느려질 확률
	public float lazyTimeScale	= 0.5f; // 평소 속도의 반으로 느려짐
	public float lazyDuration	= 1.0f; // n초 동안 느려짐
	public float lazyDelay		= 3.0f; // n초 동안 무효
}
