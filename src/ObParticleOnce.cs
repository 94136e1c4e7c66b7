/*
 * Obstacle behaviour that shows a particle object once when a car enters. Init loads the audio
 * data of each AudioSource clip found under the particle object, Reset hides the object, and
 * DoEnter shows it. Nothing here hides it again until the next Reset.
 */
using System;
using UnityEngine;

[Serializable]
public class ObParticleOnce : ObstacleBehaviour
{
	public GameObject particle;

	public ObParticleOnce()
	{
		active = true;
		triggerType = TYPE_TRIGGER.once;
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
		particle.SetActive(true);
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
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
            // LoadAudioData loads each clip ahead of time, so it does not load when the particle
            // first plays.
            sources[i].clip.LoadAudioData();
        }
    }
}
