/*
 * Starts and stops the "Ani_ShakeCam" clip on an Animation assigned in the inspector, and calls
 * Stop in Awake. If anim is left unassigned, Play, Stop and Awake throw.
 */
using UnityEngine;

public class CamShaker : MonoBehaviour
{
	//=========================================
	// field
	#region Field

	[SerializeField]
	private	Animation	anim			= null;	// cache component

	#endregion	// field

	//=========================================
	// public - method
	public void Play()
	{
		this.anim.Play ("Ani_ShakeCam");
	}

	public void Stop()
	{
		this.anim.Stop ("Ani_ShakeCam");
	}

	//=========================================
	// private - method

	#region Component Lifecycle

	private void Awake()
	{
		Stop ();
	}

	#endregion // Component Lifecycle

}
