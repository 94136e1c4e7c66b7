/*
 * Holds a car's abilities: one fever ability built by Init from a recharge type and parameter,
 * plus abilities built from JSON by Create and sorted into change-param, auto and click lists.
 * Init must run before Update, SetFullCharge, ExecuteActive or CancelActive, since each of them
 * uses the active ability. Each frame Update fires ready auto abilities, then ticks the active and
 * click abilities. The active and click abilities are charged, executed and cancelled together.
 */
using System;
using System.Collections.Generic;
using Cubi;
using MiniJSON;
using UnityEngine;

public class AbilityManager {
    #region CONTROLLER
    [NonSerialized] public CarControl ctlCar;
    #endregion
    private AbilityBase abActive;
    private List<ABChangeParam> abChangeParamList = new List<ABChangeParam>();
    private List<AbilityBase> abAutoList = new List<AbilityBase>();
    private List<AbilityBase> abClickList = new List<AbilityBase>();

    public AbilityManager(CarControl _ctlCar) {
        ctlCar = _ctlCar;
    }

    public AbilityBase activeAbility {
        get { return abActive; }
    }

    #region METHOD
    public void Init(int _rt, float _rp) {
        // The recharge type arrives as an int and is parsed from its decimal text, so 2 becomes
        // "2" and then the enum member with value 2.
        abActive = new ABFever(AbilityRechargeStrategy.Create((TYPE_ABILITY_RECHARGE) Enum.Parse(typeof(TYPE_ABILITY_RECHARGE), _rt + ""), _rp, ctlCar.ctlParam));
        abActive.owner = this;
        abActive.Init();
    }

    public void Create(string _json) {
        Create(Json.Deserialize(_json.Trim()) as Dictionary<string, object>);
    }

    public void Create(Dictionary<string, object> _json) {
        AbilityBase ab = AbilityBase.Create(_json, ctlCar.ctlParam);

        if (ab == null) {
            Debug.LogWarning("AbilityManager:: " + Json.Serialize(_json));
            return;
        }

        ab.owner = this;
        ab.Init();

        // use action list
        if (ab.actionType == TYPE_ABILITY_ACTION.changeParam) {
            // Change-param abilities go only to their own list, whatever their use type, and run
            // solely through ExecuteChangeParam.
            abChangeParamList.Add(ab as ABChangeParam);
        } else {
            // An ability whose use type is neither auto nor click is initialised but kept in no
            // list, so Update and the execute methods never reach it.
            switch (ab.useType) {
            case TYPE_ABILITY_USE.auto:
                abAutoList.Add(ab);
                break;
            case TYPE_ABILITY_USE.click:
                abClickList.Add(ab);
                break;
            }
        }
    }
    #endregion

    //
    public void SetFullCharge() {
        abActive.SetFullCharge();
        if (abClickList != null) {
            for (int i = 0; i < abClickList.Count; i++) {
                abClickList[i].SetFullCharge();
            }
        }
    }

    //
    public void ExecuteChangeParam() {
        if (abChangeParamList.IsNullOrEmpty()) {
            return;
        }

        for (int i = 0; i < abChangeParamList.Count; i++) {
            abChangeParamList[i].Execute();
        }
    }

    #region MONOBEHAVIOUR
    public void Update() {
        // While the car is paused and the active ability recharges by time, the whole tick is
        // skipped, auto and click abilities included.
        if (Game.carPaused && abActive.rechargeType == TYPE_ABILITY_RECHARGE.time) {
            return;
        }

        // 1. first: about check if you are ready
        for (int i = 0; i < abAutoList.Count; i++) {
            // Update's result decides whether the auto ability fires; it fires in the same frame,
            // before the active ability is ticked.
            if (abAutoList[i].Update()) {
                abAutoList[i].Execute();
            }
        }

        // 2. second: about check if you use it
        abActive.Update();

        for (int i = 0; i < abClickList.Count; i++) {
            abClickList[i].Update();
        }
    }
    #endregion

    #region EXECUTE
    public void ExecuteActive() {
        (ctlCar as CarActionRecevier).ctlLogger.AddActionSpecial(ctlCar.pos, abActive.actionType);
        abActive.Execute();
        for (int i = 0; i < abClickList.Count; i++) {
            abClickList[i].Execute();
        }
    }

    public void CancelActive() {
        abActive.Cancel();
        for (int i = 0; i < abClickList.Count; i++) {
            abClickList[i].Cancel();
        }
    }
    #endregion
}
