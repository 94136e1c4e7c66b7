/*
 * Starts the clip named by cut and samples it so its pose shows at once.
 */
using UnityEngine;
public class AnimationPlayerWithStop : MonoBehaviour
{
	[SerializeField] Animation ani;
	[SerializeField] string cut = string.Empty;

	private void Start()
	{
		ani.Play(cut);
		ani.Sample();
	}

	private void Update()
	{
	}
}
