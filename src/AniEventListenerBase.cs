/*
 * Rebuilds the animation events of the Animation component on the same GameObject from an
 * inspector-edited list. Awake first clears the events of every clip reachable from that
 * component, then adds one AnimationEvent per list entry to the clip named in it, so each Awake
 * starts from an empty event set.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AniEventListenerBase : MonoBehaviour
{
	[System.Serializable]
	public class AnimEventData
	{
		public string clipName;
		public string eventName;
		public float time;
		public string stringParam;
		public int intParam;
		public float floatParam;
	}

	public List<AnimEventData> animEventDataList = new List<AnimEventData>();

	protected virtual void Awake()
	{
		RemoveAllAnimEvent();
		InsertAnimEvents();
	}

	private void InsertAnimEvents()
	{
		Animation anim = transform.GetComponent<Animation>();

		for ( int i = 0; i < animEventDataList.Count; ++i )
		{
			AnimEventData data = animEventDataList[i];
			// clipName must match a state in the Animation component; the indexer finds the state
			// by name and its clip receives the event.
			AnimationClip clip = anim[data.clipName].clip;

			AnimationEvent ae = new AnimationEvent();
			ae.functionName = data.eventName;
			ae.time = data.time;
			ae.stringParameter = data.stringParam;
			ae.intParameter = data.intParam;
			ae.floatParameter = data.floatParam;
			// DontRequireReceiver keeps the event from raising an error when no script on the
			// object implements eventName.
			ae.messageOptions = SendMessageOptions.DontRequireReceiver;

			clip.AddEvent( ae );
		}
	}

	private void RemoveAllAnimEvent()
	{
		Animation anim = transform.GetComponent<Animation>();

		foreach ( AnimationState state in anim )
		{
			state.clip.events = null;
		}
	}
}
