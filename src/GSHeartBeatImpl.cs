/// <summary>
/// Supplies heartbeat settings: the base class reports the service as unavailable, does nothing on
/// Ping, and defaults to 60, 20 and 120 seconds. GSHeartBeat433 ties availability to
/// DeviceService.CanUseInternet and marks logout pings with lout set to 1.
/// </summary>
public class GSHeartBeatImpl
{
	//	サービスの利用可否を取得するプロパティ
	public virtual bool canUseService { get { return false; } }
	
	/** ハートビート開始時間（秒） */
	public virtual float duration { get { return 60f; } }

	/** ハートビート処理の最小間隔（秒） */
	public virtual float requestDurationMin { get { return 20f; } }

	/** ログアウト処理の最小間隔（秒） */
	public virtual float logoutDurationMin { get { return 120f; } }
	
	//	ハートビート処理
	public virtual void Ping (bool isLogout) { }
}

public sealed class GSHeartBeat433 : GSHeartBeatImpl
{
	public override bool canUseService { get { return DeviceService.CanUseInternet (); } }

	public override void Ping(bool isLogout)
	{
		if (isLogout == true)
		{
			DRequestParam rp = new DRequestParam ();
			rp.Add ("lout", 1);		//	最終処理は ログアウト扱い
			GSApi.impl.Ping (rp);
		}
		else
		{
			GSApi.impl.Ping ();
		}
	}
}
