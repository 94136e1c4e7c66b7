//========================================================//
/// <summary>
/// Trigger Toggle 대상의 인터페이스
/// </summary>
public interface IToggleTriggerTarget
{
    /// <summary> TriggerToggle에서 발동하는 액션 </summary>
    /// <param name="_isOn">켜짐: true, 꺼짐: false</param>
    void OnSignTriggerToggle(bool _isOn);
}
