using DG.Tweening;
using UnityEngine;

public class AnimationParam {
    protected float elapsed;

    public AnimationParam() { }

    #region METHOD
    /// <summary>
    /// 'elapsed'값이 '_duration'을 넘어서는지 체크한다.
    /// 넘어설 경우 'elapsed'값을 '_duration'만큼 줄이고 true를 리턴한다.
    /// </summary>
    /// <param name="_duration">기간</param>
    /// <returns>경과시간이 기간을 넘어선 경우 true, 아닐 경우 false</returns>
    protected bool CheckElapsed(float _duration) {
        elapsed += Game.deltaTime;
        if (elapsed < _duration) {
            return false;
        }

        // elapsed에서 기간을 뺌으로써 나머지만큼 확인이 가능하다.
        elapsed -= _duration;
        return true;
    }
    #endregion
}
