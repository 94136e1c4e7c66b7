/*
 * Base for track gimmicks: caches the transform and, on Awake, dispatches an InitGimmick event
 * carrying the gimmick's sound type; subclasses share the started flag.
 */
using UnityEngine;

public class GimmickBase : MonoBehaviour
{
	[System.NonSerialized] public Transform		compTransform;
	protected bool started;
	public SoundType sfxEffect = SoundType.None;
	//---------------------------------------------------------------------------------------------
	// public
	//---------------------------------------------------------------------------------------------
	public Vector3 pos { get { return compTransform.position; } }
	//---------------------------------------------------------------------------------------------
	// System
	//---------------------------------------------------------------------------------------------
	protected virtual void Awake ()
	{
		compTransform = base.transform;

		// The one-entry list is dispatched even when sfxEffect is None.
		System.Collections.Generic.List<SoundType> list =
			new System.Collections.Generic.List<SoundType>();
		list.Add(sfxEffect);
		G.DispatchEvent(EventCreator.InitGimmick(list));
	}
}
