/// <summary>
/// Registers itself with the shared ShadowReceiverControl when OnInit runs.
/// </summary>
public class ExtendShadowReceiver : ShadowReceiver {
	protected override void OnInit() {
		SingletonMB2<ShadowReceiverControl>.instance.AddReceiver(this);
	}
}
