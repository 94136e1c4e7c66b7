/*
 * Plays the named clip on an Animation and does nothing when the name is empty.
 */
using UnityEngine;

public class AnimationUtil
{
    public static void Play(Animation _anim, string _name)
    {
        if (_name != string.Empty)
        {
            _anim.Play(_name);
        }
    }
}
