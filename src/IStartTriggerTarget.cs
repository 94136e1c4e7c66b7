//========================================================//
/// <summary>
/// Trigger Start 대상의 인터페이스
/// </summary>
public interface IStartTriggerTarget
{
    /// <summary> TriggerStart에서 발동하는 액션 </summary>
    void OnSignTriggerStart();
}
