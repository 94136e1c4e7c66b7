/*
 * A corner sign that grades how well the car turned. It accepts only the incoming heading matching
 * its turn value, computes a distance score, widens the limits by the car's actionScale, and may
 * upgrade the result through fever or actionPerfectProb. It then shows the result visual, reports
 * the result and a score to the car, and can apply damage on a bad turn. Entry only records the
 * sign, so other code calls OnSignAction.
 */
using UnityEngine;

public class SignTurn : SignBase {
    public TYPE_TURN turnType;
    public int turn;
    public bool hasDamage;

    public override bool IsCorrectDirection(int _dirIdx) {
        // turn 0 accepts any heading. For -1 the car's index must be dirIdx + 1 (mod 4), for 1 it
        // must be dirIdx − 1 (mod 4), and for 2 the opposite index. For example, dirIdx 3 with
        // turn -1 accepts heading 0. Any other turn value is rejected.
        if (turn == 0) {
            return true;
        }
        if (turn == -1) {
            switch (dirIdx) {
                case 0: if (_dirIdx == 1) { return true; } break;
                case 1: if (_dirIdx == 2) { return true; } break;
                case 2: if (_dirIdx == 3) { return true; } break;
                case 3: if (_dirIdx == 0) { return true; } break;
            }
        } else if (turn == 1) {
            switch (dirIdx) {
                case 0: if (_dirIdx == 3) { return true; } break;
                case 1: if (_dirIdx == 0) { return true; } break;
                case 2: if (_dirIdx == 1) { return true; } break;
                case 3: if (_dirIdx == 2) { return true; } break;
            }
        } else if (turn == 2) {     // 通常なら到達不可能なレーン。ビックリハウスのみ使用
            switch (dirIdx) {
                case 0: if (_dirIdx == 2) { return true; } break;
                case 1: if (_dirIdx == 3) { return true; } break;
                case 2: if (_dirIdx == 0) { return true; } break;
                case 3: if (_dirIdx == 1) { return true; } break;
            }
        }
        return false;
    }

    /// <summary>
    /// プレイヤーが対象のトリガーに向かっている場合
    /// </summary>
    /// <param name="_dirIdx"></param>
    /// <returns></returns>
    public override bool NeedTouchGuide(int _dirIdx) {
        return IsCorrectDirection(_dirIdx);
    }

    public override void ClearActionState() {
        touchCount = 0;
        ChangeActionState(-1);
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);

        var d = GetTouchScore(_ctlCar.compTransform, _ctlCar.ctlParam.move.useX);
        var result = ACTION_RESULT.bad;
        // With distGreat 0.3 and actionScale 0.5, the great limit is 0.45, so a score of 0.4
        // counts as great. The good limit scales the same way from distGood.
        if (d < distGreat + (distGreat * _ctlCar.ctlParam.setting.actionScale)) {
            result = ACTION_RESULT.great;   // 0f - 0.3f
        } else if (d < distGood + (distGood * _ctlCar.ctlParam.setting.actionScale)) {
            result = ACTION_RESULT.good;    // 0.3f - 0.75f
        }
        // The unmodified result is kept so the last argument to OnSign_Turn can report whether
        // fever or actionPerfectProb upgraded it.
        var tempResult = result;
        // フィーバー中は強制吉
        if (result != ACTION_RESULT.great && _ctlCar.ctlParam.fever.active) {
            result = ACTION_RESULT.great;
        }
        // 粗さレベルによる成功可否確定
        if (result != ACTION_RESULT.great && _ctlCar.ctlParam.setting.actionPerfectProb >= 1f) {
            result = ACTION_RESULT.great;
        }
        // 粗さレベルによる成功可否確定
        if (result != ACTION_RESULT.great
                && _ctlCar.ctlParam.setting.actionPerfectProb > 0f
                && MathUtil.Chance01(_ctlCar.ctlParam.setting.actionPerfectProb)) {
            result = ACTION_RESULT.great;
        }


        // The result's integer value selects the state object, so ChangeActionState's case numbers
        // have to line up with ACTION_RESULT's values.
        ChangeActionState((int)result);
        // スコアはスピードのみ
        _ctlCar.OnSign_Turn(this
                            , result
                            , Mathf.Min(100, Mathf.RoundToInt(d * 10f) * Game.scores[4].score)
                            , result != tempResult);

        // Damage depends on the final result, so an upgraded turn never causes damage.
        if (hasDamage && result == ACTION_RESULT.bad) {
            _ctlCar.OnEffect_Damage(1);
        }
    }
}
