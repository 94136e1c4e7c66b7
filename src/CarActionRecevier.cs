/*
 * Receives sign, effect and hit callbacks for the car and turns each into parameter changes on
 * ctlParam, game events through G.ED and, when canRecordGhost is set, ghost recording entries
 * through ghostRec. Most sign handlers return early when isDead is set, but OnSign_Fever,
 * OnSign_EnergyCharge, OnSign_Attack and the damage and hit handlers do not check it. Ghost
 * entries are pipe-joined strings. Where a handler both records and changes state, the order of
 * those two steps decides whether the recorded values are from before or after the action.
 */
using Cubi;
using UnityEngine;

public class CarActionRecevier : CarControl
{

    [System.NonSerialized]
    public ActionLogger ctlLogger;
    [System.NonSerialized]
    public bool signHoldPressed;

    /// <summary>
    /// Cleared by the first turn that gets recorded, so only that entry carries the extra
    /// ctlParam.ToSyncParam() field.
    /// </summary>
    bool isFirstTurn = true;

    public void OnSign_Turn(SignTurn _sign, ACTION_RESULT _result, int _score, bool _isPerfectAction)
    {
        if (isDead) return;
        // Only the first touch of a sign counts for great-sign tracking, the tutorial sign, and
        // the turn and combo events; repeat touches send ActionTurnNotFirst instead.
        bool m_isFirstTouch = _sign.touchCount == 1;
        lastTouchedSign = _sign.compTransform;
        if (m_isFirstTouch && _result == ACTION_RESULT.great && Game.gameRule.trackGreatSign)
            ctlGame.mgrTrack.AddGreatSign(_sign);
        if (m_isFirstTouch && _result == ACTION_RESULT.bad && Game.gameRule.activeTutorialSign)
            ctlGame.mgrTrack.SetActiveTutorialSign();
        // The raw enum value goes to the logger and the events, while ProcTurn gets it minus one
        // and uses that to index setting.actionPenaltySpeed and to calculate the combo.
        int attIdx = (int)_result;
        ctlLogger.AddActionTurn(pos, attIdx);
        ctlParam.ProcTurn(compTransform, _sign.compTransform, _sign.turn, attIdx - 1, m_isFirstTouch);
        if (m_isFirstTouch)
        {
            G.ED.DispatchEvent(EventCreator.ActionTurnEvent(compTransform.position, attIdx, _score, _isPerfectAction));
            if (ctlParam.combo.count > 0)
                G.ED.DispatchEvent(EventCreator.ActionComboEvent(compTransform.position, ctlParam.combo.count));
        }
        else
            G.ED.DispatchEvent(EventCreator.ActionTurnNotFirst(attIdx));
        // Recorded after ProcTurn, so speed, direction index and combo count are the values after
        // the turn's penalty and direction change.
        if (canRecordGhost)
        {
            if (isFirstTurn)
            {
                isFirstTurn = false;
                ghostRec.AddAction(TYPE_GHOST_ACTION.actTurn, compTransform.position, string.Format("{0}|{1}|{2}|{3}|{4}", ctlParam.move.speed, ctlParam.move.dirIdx, _sign.turn, ctlParam.combo.count, ctlParam.ToSyncParam()));
            }
            else
            {
                ghostRec.AddAction(TYPE_GHOST_ACTION.actTurn, compTransform.position, string.Format("{0}|{1}|{2}|{3}", ctlParam.move.speed, ctlParam.move.dirIdx, _sign.turn, ctlParam.combo.count));
            }
        }
    }

    public void OnSign_Pause(bool _b)
    {
        if (isDead) return;
        // Recorded before ProcPause runs. A pause start stores just "1", while a pause end stores
        // "0", the elapsed pause time and the movement sync string.
        if (canRecordGhost)
        {
            if (_b) ghostRec.AddAction(TYPE_GHOST_ACTION.actPause, compTransform.position, "1");
            else ghostRec.AddAction(TYPE_GHOST_ACTION.actPause, compTransform.position, string.Format("{0}|{1}|{2}", "0", ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.actPause), ctlParam.move.ToSyncParam()));
        }
        ctlParam.ProcPause(_b);
        if (_b) G.ED.DispatchEvent(EventCreator.ActionPauseStartEvent(compTransform.position));
        else G.ED.DispatchEvent(EventCreator.ActionPauseEndEvent());
    }

    public void OnSign_Teleport(SignTeleport _sign)
    {
        if (isDead) return;
        // Logs entry position, exit position and exit rotation at five-place precision plus move
        // sync, all taken before ProcTeleport moves the car.
        if (canRecordGhost)
            ghostRec.AddAction(TYPE_GHOST_ACTION.actTeleport, compTransform.position, string.Format("{0}|{1}|{2}|{3}", _sign.pos.ToStringCode(5), _sign.exit.position.ToStringCode(5), _sign.exit.eulerAngles.ToStringCode(5), ctlParam.move.ToSyncParam()));
        ctlParam.ProcTeleport(compTransform, modelTransform, _sign.pos, _sign.exit.position, _sign.exit.eulerAngles);
        G.ED.DispatchEvent(EventCreator.ActionTeleportStartEvent(compTransform.position));
    }

    public void OnSign_Fever(float _duration)
    {
        ctlParam.fever.Use(_duration, ctlParam.setting.feverSpeedMax);
    }

    public void OnSign_EnergyCharge(int _inc)
    {
        // Incr returns the amount actually applied, and the charge event goes out only when that
        // amount is positive.
        int m_inc = ctlParam.energy.Incr(_inc);
        if (m_inc > 0)
            G.ED.DispatchEvent(EventCreator.BatteryChargeEvent(m_inc));
    }

    public void OnSign_Align(Vector3 _sign, int _to)
    {
        if (isDead) return;
        // This overload lets ProcAlign derive the align duration from move.speed.
        ctlParam.ProcAlign(pos, _sign, _to, bodyBounds.halfWidth);
        if (canRecordGhost)
            ghostRec.AddAction(TYPE_GHOST_ACTION.actAlign, compTransform.position, string.Format("{0}|{1}|{2}", _sign.ToStringCode(), _to, bodyBounds.halfWidth));
    }

    public void OnSign_Attack(SignAttack _sign)
    {
        Transform fromTr = _sign.pivot != null ? _sign.pivot : _sign.transform;
        Transform toTr = ctlGame.mgrTrack.boss.transform;
        Vector3 fromPos = fromTr.position;
        // Fires one missile per combo step, with a minimum of one: a combo of 4 fires 4, and a
        // combo of 0 fires 1.
        int attackCount = ctlParam.combo.count > 0 ? ctlParam.combo.count : 1;
        for (int i = 0; i < attackCount; i++)
        {
            // insideUnitSphere scaled by 0.6 with y zeroed places each spawn within 0.6 units
            // horizontally of the pivot, at the pivot's height.
            Vector3 randomPos = Random.insideUnitSphere * 0.3f * 2;
            randomPos.y = 0;
            GameObject missileObj = ResourceAssetService.CreateGameObject(PrefabUtil.GetMissile(1));
            missileObj.transform.position = fromPos + randomPos;
            missileObj.transform.rotation = Quaternion.identity;
            MissileControl missileCtl = missileObj.GetComponent<MissileControl>();
            missileCtl.SetTarget(toTr);
            missileCtl.Init(fromPos.y, 2.8f);
        }
    }

    public void OnSign_Attack2(SignAttack2 _sign)
    {
        if (isDead) return;
        // Base damage is 1, raised to 2 while fever is active. The exit falls back to the sign's
        // own transform when none is set.
        int dmg = 1;
        if (ctlParam.fever.active) dmg += 1;
        ctlParam.ProcAttack(compTransform, modelTransform, _sign.transform, _sign.exit == null ? _sign.transform : _sign.exit, ctlGame.mgrTrack.boss, dmg);
        G.ED.DispatchEvent(EventCreator.ActionTeleportStartEvent(compTransform.position));
    }

    public void OnEffect_Damage(int _damage)
    {
        int dmg = _damage;
        // Zero or negative damage does nothing. Positive damage re-enables the tutorial sign and
        // is subtracted from energy.
        if (dmg > 0)
        {
            ctlGame.mgrTrack.SetActiveTutorialSign();
            ctlParam.energy.Incr(-dmg);
            G.ED.DispatchEvent(EventCreator.BatteryDamageEvent(dmg));
        }
    }

    public void OnHit_FieldItem(int _tid, TYPE_ITEM _type)
    {
        UseItem(_type);
    }

    public void OnHit_Pickable(int _tid, Vector3 _pos)
    {
        G.ED.DispatchEvent(EventCreator.HitPickableEvent(_pos, _tid));
    }

}
