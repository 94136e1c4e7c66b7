/*
 * On Awake activates exactly one of two light objects: the point-light one when CanUsePointLight
 * returns true, the directional one otherwise. CanUsePointLight returns true unconditionally.
 */
using UnityEngine;

public class WeatherLightDeviceSelector : MonoBehaviour
{
	[SerializeField]
	private GameObject usePointLight;
	[SerializeField]
	private GameObject useDirectLight;

	private void Awake()
	{
		if ( CanUsePointLight() )
		{
			usePointLight.SetActive( true );
			useDirectLight.SetActive( false );
		}
		else
		{
			usePointLight.SetActive( false );
			useDirectLight.SetActive( true );
		}
	}

	private bool CanUsePointLight()
	{
		return true;
	}
}
