using UnityEngine;

/// <summary>
/// 돌림판 화살표 사운드 플레이어.
/// </summary>
public class SpinArrowHitSoundPlayer : UIHitSoundPlayer
{
    protected override void DispatchSoundEvent()
    {
        // The sound is raised as a global event rather than played here.
        G.DispatchEvent(EventCreator.HitSpinArrow());
    }
}
