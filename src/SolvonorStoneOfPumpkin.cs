/*
 * Swaps a hidden copy in for the original stone and sends it toward a target, jumping there while
 * it grows sixfold and spins. When its trigger meets a collider tagged "boss", it dispatches the
 * stone-arrived event, plays the hit sound, hides itself and stops both the scale tween and the
 * spin.
 */
using UnityEngine;
using System.Collections;

public class SolvonorStoneOfPumpkin : MonoBehaviour
{
	[SerializeField] GameObject original;
	[SerializeField] JumpActor jumpActor;
	[SerializeField] AudioSource sfxHit;
	
	Coroutine coroutineRotate;

	public void Move (Transform _target, float _duration)
	{
		ChangeSolvonorStone();
		jumpActor.Jump(_target,
		               1f,
		               _duration,
		               iTween.EaseType.easeInCubic,
		               () => {} );
		// Grows linearly to six times its current scale over the same duration as the jump.
		ActScale(transform.localScale * 6f, _duration);
		coroutineRotate = StartCoroutine(ActRotate_Coroutine());
	}

	void Awake ()
	{
		// Starts hidden and without a parent, so later moves happen in world space and don't
		// follow the original's parent.
		gameObject.SetActive(false);
		transform.parent =  null;
	}

	void ChangeSolvonorStone ()
	{
		original.SetActive(false);
		gameObject.SetActive(true);
        transform.position = original.transform.position;
		transform.rotation = original.transform.rotation;
	}

	void ActScale (Vector3 _targetScale, float _duration)
	{
		iTween.ValueTo(gameObject,
                       iTween.Hash("name", "SolvonorStoneScale",
		                           "from", transform.localScale,
                                   "to", _targetScale,
                                   "time", _duration,
                                   "easetype", iTween.EaseType.linear,
                                   "onupdate", "OnUpdateScale",
                                   "onupdatetarget", gameObject));
	}

	IEnumerator ActRotate_Coroutine ()
	{
		while (true) {
			// Turns 5 degrees per frame about its local x axis, so the spin speed depends on the
			// frame rate.
			transform.Rotate(new Vector3(5f, 0f, 0f), Space.Self);
			yield return null;
		}
	}

	void OnUpdateScale (Vector3 _scale)
	{
		transform.localScale = _scale;
	}

	void OnTriggerEnter (Collider _other)
	{
		if ("boss" == _other.tag) {
			G.DispatchEvent(EventCreator.CompleteSolvonorStoneSendToBoss());	
			sfxHit.Play();
			gameObject.SetActive(false);
			// Stopped by the name that ActScale gave the tween.
			iTween.StopByName("SolvonorStoneScale");
			if (null != coroutineRotate) {
				StopCoroutine(coroutineRotate);
			}
		}
	}
}
