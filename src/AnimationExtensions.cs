using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animationの拡張メソッド郡
/// </summary>
public static class AnimationExtensions
{
	/// <summary>
	/// Animationがアタッチされているオブジェクトの持つAnimationの一覧を取得
	/// </summary>
	/// <param name="_anim">Animation</param>
	public static List<string> GetAnimationNames(this Animation _anim)
	{
		// A null Animation gives an empty list rather than an exception.
		List<string> ret = new List<string>();
		if (_anim == null)
		{
			return ret;
		}

		// Enumerating an Animation yields one AnimationState for each clip it holds.
		foreach (AnimationState s in _anim)
		{
			ret.Add(s.name);
		}
		return ret;
	}

	/// <summary>
	/// Animationの持つすべてのAnimationのスピードを設定
	/// </summary>
	/// <param name="_anim">Animation</param>
	/// <param name="_speed">設定するスピード</param>
	public static void SetSpeed(this Animation _anim, float _speed)
	{
		if (_anim == null)
		{
			return;
		}

		foreach (AnimationState state in _anim)
		{
			state.speed = _speed;
		}
	}

	/// <summary>
	/// Animationの持つノード名を指定してAnimationのスピードを設定
	/// </summary>
	/// <param name="_anim">Animation</param>
	/// <param name="_name">ノード名</param>
	/// <param name="_speed">設定するスピード</param>
	public static void SetSpeed(this Animation _anim, string _name, float _speed)
	{
		if (_anim == null)
		{
			return;
		}

		// An unknown state name is ignored without an error.
		if (_anim[_name] == null)
		{
			return;
		}

		_anim[_name].speed = _speed;
	}
}
