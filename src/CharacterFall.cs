/*
 * Drops a character onto a point with a bouncing tween. SetCharacter must be called before Fall.
 * Fall parks the character off-screen, then tweens a Vector3 from _from to _to. The tween's update
 * and complete callbacks come back to this object, which writes each value into the character's
 * position and finally runs the caller's callback.
 */
using System;
using UnityEngine;

public class CharacterFall : MonoBehaviour
{
	private GameObject character;

	private Action onEnd = delegate
	{
	};

	public void SetCharacter(GameObject _character)
	{
		character = _character;
	}

	public void Fall(Vector3 _from, Vector3 _to, float _duration, Action _onEnd)
	{
		onEnd = _onEnd;
		// Moves the character to y 10000, keeping its x and z, so it leaves its old spot at once.
		// The first tween update then puts it at the start position.
		MoveCharacterOutOfScreen();
		// The tween lives on the character's GameObject, but "onupdatetarget" and
		// "oncompletetarget" route the callbacks to this component's OnUpdateFall and
		// OnCompleteFall.
		iTween.ValueTo(character.gameObject, iTween.Hash("name", "CharacterOnCrazyMapFall", "from", _from, "to", _to, "time", _duration, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "OnUpdateFall", "onupdatetarget", base.gameObject, "oncomplete", "OnCompleteFall", "oncompletetarget", base.gameObject));
	}

	private void OnUpdateFall(Vector3 _curPos)
	{
		character.transform.position = _curPos;
	}

	private void OnCompleteFall()
	{
		onEnd();
	}

	private void MoveCharacterOutOfScreen()
	{
		character.transform.position = new Vector3(character.transform.position.x, 10000f, character.transform.position.z);
	}
}
