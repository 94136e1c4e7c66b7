/*
 * Particle obstacle tied to staying inside. Init preloads the audio clips under the particle
 * object and Reset hides it. While the car stays, the object is shown once CheckElapsed(duration)
 * passes. Entry presets the elapsed counter to duration and exit sets it to 0, but exit does not
 * hide the particle.
 */
using System;
using UnityEngine;

[Serializable]
public class ObParticleStay : ObstacleBehaviour
{
	public GameObject particle;
	[Range(0F, 10F)]
	public float duration;

	public ObParticleStay()
	{
		active = true;
		triggerType = TYPE_TRIGGER.stay;
		effectType = TYPE_OBSTACLE_EFFECT.none;
	}

	public override void Init()
	{
        PreloadSounds();
	}

	public override void Reset()
	{
		particle.SetActive(false);
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		elapsed = duration;
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		if (CheckElapsed(duration) == false)
			return;
		// Activating an object that is already active has no effect, so later passing steps just
		// keep it shown.
		particle.SetActive(true);
	}

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		elapsed = 0F;
	}
	#endregion


    private void PreloadSounds()
    {
        // Without an includeInactive argument, GetComponentsInChildren skips sources on inactive
        // children.
        AudioSource[] sources = particle.GetComponentsInChildren<AudioSource>();
        
        if(sources.IsNullOrEmpty())
            return;

        for(int i=0;i<sources.Length;i++)
        {
            sources[i].clip.LoadAudioData();
        }
    }
}
