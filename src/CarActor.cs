/*
 * Runs the player's car through a race, one phase at a time, by swapping the Update_Internal
 * delegate. Init subscribes to dispatcher events and prepares ghost data. OnParamInit spawns the
 * pet and the balloon effect, hides everything and switches to the pre-start phase.
 * Update_BeforeStart keeps the car on the start door until Game.isReady, then hands off to
 * Update_InGame and starts the game-over coroutine, which polls every 0.1 seconds. Deaths go
 * through ProcDead, which tries a battery revive, then an item revive or a purchase popup, before
 * the base death and ghost recording.
 */
using System.Collections;
using Cubi;
using UnityEngine;

public class CarActor : CarActionRecevier
{
    /// <summary>
    /// Filled only when ghost recording is allowed, as car mid, pet mid and map hash joined by '|'.
    /// StartRace writes it to the recorder as the gameInit action, so it stays empty when recording
    /// is off.
    /// </summary>
    private string raceInitData = string.Empty;
    private string raceStartData = string.Empty;

    /// <summary>
    /// NonSerialized keeps Unity from saving this public field or showing it in the inspector, so
    /// it starts as false on every run.
    /// </summary>
    [System.NonSerialized]
    public bool blockTouch;

    /// <summary>
    /// Holds the current phase: a no-op until OnParamInit, then Update_BeforeStart, then
    /// Update_InGame. It starts as an empty lambda so an Update before loading does not hit a null
    /// delegate.
    /// </summary>
    protected System.Action Update_Internal = () => { };

    /// <summary>
    /// Destroys the car's game object and, when a pet was spawned, the pet's game object as well.
    /// </summary>
    public void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);

        if (ctlPet != null)
        {
            UnityEngine.Object.Destroy(ctlPet.gameObject);
        }
    }

    public override void Init(GameModeBase _ctlGame, Transform _start, DUser _info)
    {
        base.Init(_ctlGame, _start, _info);

        // Fever start and end both go to OnEvent_ActionFever, which branches on the event type.
        // Param start and end likewise share OnEvent_ParamChange.
        G.ED.AddEventListener<EFeverEvent>(SolvonorEventType.FEVER_START, OnEvent_ActionFever);
        G.ED.AddEventListener<EFeverEvent>(SolvonorEventType.FEVER_END, OnEvent_ActionFever);
        G.ED.AddEventListener<EBatteryEvent>(SolvonorEventType.BATTERY_DAMAGE, OnEvent_BatteryDecr);
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.PARAM_START, OnEvent_ParamChange);
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.PARAM_END, OnEvent_ParamChange);

        // Without a start transform, the car keeps whatever pose it already has.
        if (startTransform)
        {
            compTransform.rotation = startTransform.rotation;
            compTransform.position = startTransform.position;
        }

        ctlLogger = new ActionLogger();
        ctlParam.InitActor();

        // The recorder is created whenever the rule asks for it. The init and start strings are
        // captured only when canRecordGhost allows it.
        if (Game.gameRule.useGhostRecorder)
        {
            ghostRec = new GhostRecorder(ctlGame.mgrLap);

            if (canRecordGhost)
            {
                raceInitData = string.Format("{0}|{1}|{2}", G.ME.car.mid, G.ME.pet.mid, Game.map.hash);
                // Snapshots the parameter state as text at this moment. StartRace records it as
                // the gameStart action.
                raceStartData = ctlParam.ToString();
            }
        }

        // Started now but idle: the coroutine's first loop only waits for StartCheckingGameOver,
        // which Update_BeforeStart calls once the game is ready.
        StartCoroutine(CheckGameOver_Coroutine());
    }

    //	변경되는 값을 초기화 한 뒤  한 번만 불려야 하는 초기화를 진행하며 로딩을 종료함
    public override void OnParamInit()
    {
        // The movement direction index is derived from the car's current rotation.
        ctlParam.move.SetDirIdx(compTransform.rotation.ToDirIndex(), pos, bodyBounds);

        if (Game.gameRule.usePet)
        {
            var go = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetPetModel(G.ME.petMid, TYPE_CP_MODEL.actor), AssetBundleSettings.instance.GetPetBundleName(G.ME.petMid));
            go.transform.position = compTransform.position;
            go.transform.rotation = compTransform.rotation;
            go.name = "Pet";
            ctlPet = go.GetComponent<PetControl>();
            ctlPet.Init(this, false);
        }

        // The balloon effect is parented to the car at body-center height and hidden at once.
        // CheckGameOver and the coroutine show it on a forward hit.
        gfxBalloon = ResourceAssetService.CreateGameObject(compTransform, "GameKit/Effect/P_VFX_Car_BalloonStuck");
        gfxBalloon.transform.localPosition = Vector3.zero;
        gfxBalloon.transform.SetLocalPositionY(bodyBounds.centerY);
        HideBalloon();

        mgrAbility.ExecuteChangeParam();

        // The track's item colliders are rescaled only when the setting differs from the default
        // of 1.
        if (ctlParam.setting.colliderScale != 1)
        {
            ctlGame.mgrTrack.SetItemColliderScale(ctlParam.setting.colliderScale);
        }

        ctlParam.setting.CalcSkillEffect(ctlParam);

        gameObject.AddComponent<UnBeatableStateActor>().Init();

        isLoaded = true;

        // The model, shadow and pet stay hidden until the start door syncs. Update_BeforeStart
        // then reveals them.
        NGUITools.SetActive(modelTransform.gameObject, false);
        SetShadowActive(false);

        if (ctlPet != null)
        {
            NGUITools.SetActive(ctlPet.gameObject, false);
        }

        // 게임 시작 전까진 카메라에 보이지 않도록 캐릭터 이동 시켜줌
        compTransform.position = new Vector3(0, -999, 0);

        G.ED.DispatchEvent(EventCreator.CarInitEvent(this));

        // From the next Update on, the car follows the start door instead of moving under its own
        // control.
        Update_Internal = Update_BeforeStart;
    }

    public override void StartRace(string _roadPath, TYPE_GAME_MODE _gameMode)
    {
        base.StartRace(_roadPath, _gameMode);

        ctlParam.effect.ApplyWeatherEffect();
        // Passing null clears the touched checkpoint, so the first revive point comes from the
        // start transform below.
        ctlGame.mgrTrack.TouchCheckPoint(null);

        // The revive point is one step ahead of the start along its facing, using the
        // Constants.DIRECTIONS entry for its direction index.
        ctlParam.SetReviveData(startTransform.position + Constants.DIRECTIONS[startTransform.rotation.ToDirIndex()], startTransform.rotation, roadPathChecker.pathIdx);

        if (Game.gameRule.useGhostRecorder)
        {
            // The recorder is started before the gameInit and gameStart actions are added, and
            // those two are always added in that order.
            ghostRec.Start();

            if (canRecordGhost)
            {
                ghostRec.AddAction(TYPE_GHOST_ACTION.gameInit, raceInitData);
                ghostRec.AddAction(TYPE_GHOST_ACTION.gameStart, raceStartData);
            }
        }
    }

    public PetControl GetPet()
    {
        return ctlPet;
    }

    private void Update()
    {
        Update_Internal();
    }

    protected override void Awake()
    {
        base.Awake();

        isActor = true;
    }

    /// <summary>
    /// Does nothing until the stage is loaded. Until Game.isReady it keeps the car and pet glued to
    /// the start door.
    /// </summary>
    protected void Update_BeforeStart()
    {
        if (!ctlGame.isStageLoaded)
        {
            return;
        }

        if (Game.isReady)
        {
            // The delegate is swapped and called right away, so the first ready frame already runs
            // in-game logic. Control, status checks, game-over polling and camera follow start
            // together.
            Update_Internal = Update_InGame;
            Update_Internal();

            StartCheckStatus();

            StartCheckingGameOver();

            ctlGame.SetCameraFollowTarget(compTransform);

            controlable = true;
        }
        else
        {
            // The GetActive check makes the reveal happen once, on the first synced frame, rather
            // than every frame.
            if (ctlGame.mgrTrack.startDoor.sync && !NGUITools.GetActive(modelTransform.gameObject))
            {
                NGUITools.SetActive(modelTransform.gameObject, true);
                SetShadowActive(true);

                if (ctlPet != null)
                {
                    NGUITools.SetActive(ctlPet.gameObject, true);
                }
            }

            // Position sync runs every pre-start frame. The pet's transform is passed only when a
            // pet exists.
            if (ctlPet != null)
            {
                ctlGame.mgrTrack.startDoor.SyncPosition(compTransform, ctlPet.compTransform);
            }
            else
            {
                ctlGame.mgrTrack.startDoor.SyncPosition(compTransform, null);
            }
        }
    }

    /// <summary>
    /// The distance is reset to 0 each frame, then set to how far this frame's updates moved the
    /// car. For example, moving from (0,0,0) to (3,0,4) gives 5.
    /// </summary>
    protected void Update_InGame()
    {
        if (cancelUpdate)
        {
            return;
        }

        mgrAbility.Update();
        mgrAction.Check();

        var oldPos = compTransform.position;
        Game.carMovedDistance = 0;

        UpdateParams();

        // During a teleport, only the parameter update runs. Movement, hit status and the balloon
        // check are skipped, but the moved distance is still reported.
        if (ctlParam.teleport.active)
        {
            Game.carMovedDistance = Vector3.Distance(oldPos, compTransform.position);
            return;
        }

        UpdateMovement();

        Game.carMovedDistance = Vector3.Distance(oldPos, compTransform.position);

        hitStatus.Update();

        CheckHideBalloon();
    }

    /// <summary>
    /// Falling wins over empty energy here. Empty energy needs both zero energy and zero speed, so
    /// a car still coasting on its last battery is not over. A forward hit only shows the balloon
    /// and the tutorial sign.
    /// </summary>
    protected TYPE_GAMEOVER CheckGameOver()
    {
        if (ctlGame.mgrTrack.IsFalling(compTransform))
        {
            return TYPE_GAMEOVER.falling;
        }

        if (ctlParam.energy.remains == 0 && ctlParam.move.speedPercent == 0)
        {
            return TYPE_GAMEOVER.emptyEnergy;
        }

        if (hitStatus.IsHitForward())
        {
            if (isActor)
            {
                ShowBalloon();
            }

            ctlGame.mgrTrack.SetActiveTutorialSign();
        }

        return TYPE_GAMEOVER.none;
    }

    public override void UseAbility()
    {
        mgrAbility.ExecuteActive();
    }

    public void FireGun(int _type, bool _fromCar)
    {
        Transform _start = null;
        float _y = 0;
        // The bullet scale is feverSpeedMax + 1, so a maximum of 2 gives 3.
        float _scale = ctlParam.setting.feverSpeedMax + 1;

        // Fires from the car at half its body height, unless it is fired from the pet and a pet
        // exists. In that case it fires from the pet 0.18 above the pet's position. The heading
        // comes from the movement direction index, not from the transform's rotation.
        if (_fromCar || ctlPet == null)
        {
            _start = compTransform;
            _y = _start.position.y + bodyBounds.halfHeight;
        }
        else
        {
            _start = ctlPet.compTransform;
            _y = _start.position.y + 0.18f;
        }

        if (_start != null)
        {
            var m = ResourceAssetService.CreateGameObject(PrefabUtil.GetBullet(_type));
            m.transform.position = _start.position;
            m.transform.rotation = Constants.ROTATIONS[ctlParam.move.dirIdx];
            m.GetComponent<BulletControl>().Init(_y, _scale);
        }
    }

    /// <summary>
    /// Uses the same origin, height, scale and heading rules as FireGun, but spawns a missile
    /// prefab.
    /// </summary>
    public void FireMissile(int _type, bool _fromCar, float _dist)
    {
        Transform _start = null;
        float _y = 0;
        float _scale = ctlParam.setting.feverSpeedMax + 1;

        if (_fromCar || ctlPet == null)
        {
            _start = compTransform;
            _y = _start.position.y + bodyBounds.halfHeight;
        }
        else
        {
            _start = ctlPet.compTransform;
            _y = _start.position.y + 0.18f;
        }

        if (_start != null)
        {
            var m = ResourceAssetService.CreateGameObject(PrefabUtil.GetMissile(_type));
            m.transform.position = _start.position;
            m.transform.rotation = Constants.ROTATIONS[ctlParam.move.dirIdx];
            m.GetComponent<MissileControl>().Init(_y, _scale);
        }
    }

    protected void OnEvent_BatteryDecr(EBatteryEvent _e)
    {
        ctlParam.combo.Reset();
    }

    /// <summary>
    /// Fever start adds a trail for the event's duration and plays the skill animation. Fever end
    /// stops it and grants a momentary shield of 1.0.
    /// </summary>
    protected void OnEvent_ActionFever(EFeverEvent _e)
    {
        switch ((SolvonorEventType)_e.type)
        {
            case SolvonorEventType.FEVER_START:
                AddGfxTrail_Fever(_e.duration);

                bodyAnim.PlaySkill();
                break;
            case SolvonorEventType.FEVER_END:
                bodyAnim.StopSkill();
                ctlParam.status.SetMomentaryShield(1.0f);
                break;
        }
    }

    private void OnEvent_ParamChange(EParamEvent _e)
    {
        // Shadow resizing for giant happens even when ghost recording is off. The recording below
        // runs only when canRecordGhost is true.
        if ("giant" == _e.paramName)
        {
            if (_e.type == (int)SolvonorEventType.PARAM_START)
            {
                SetShadowSize_Giant();
            }
            else
            {
                SetShadowSize_Origin();
            }
        }

        if (false == canRecordGhost)
        {
            return;
        }

        // A start records "1", or "1|value" for the numeric settings. An end records "0|elapsed",
        // or "0|value|elapsed", using that action type's elapsed time. For example, a speedMax of
        // 12 ending gives "0|12|" followed by the elapsed time.
        switch (_e.paramName)
        {
            case "fever":
                if (_e.type == (int)SolvonorEventType.PARAM_START)
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamFever, compTransform.position, "1");
                }
                else
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamFever, compTransform.position, string.Format("{0}|{1}", "0", ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamFever)));
                }
                break;
            case "giant":
                if (_e.type == (int)SolvonorEventType.PARAM_START)
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamGiant, compTransform.position, "1");
                }
                else
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamGiant, compTransform.position, string.Format("{0}|{1}", "0", ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamGiant)));
                }
                break;
            case "speedMax":
                if (_e.type == (int)SolvonorEventType.PARAM_START)
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamSpeedMax, compTransform.position, string.Format("{0}|{1}", "1", ctlParam.setting.speedMax));
                }
                else
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamSpeedMax, compTransform.position, string.Format("{0}|{1}|{2}", "0", ctlParam.setting.speedMax, ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamSpeedMax)));
                }
                break;
            case "acc":
                if (_e.type == (int)SolvonorEventType.PARAM_START)
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamAcc, compTransform.position, string.Format("{0}|{1}", "1", ctlParam.setting.acc));
                }
                else
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamAcc, compTransform.position, string.Format("{0}|{1}|{2}", "0", ctlParam.setting.acc, ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamAcc)));
                }
                break;
            case "gravity":
                if (_e.type == (int)SolvonorEventType.PARAM_START)
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamGravity, compTransform.position, string.Format("{0}|{1}", "1", ctlParam.setting.gravity));
                }
                else
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamGravity, compTransform.position, string.Format("{0}|{1}|{2}", "0", ctlParam.setting.gravity, ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamGravity)));
                }
                break;
            case "jumpCountMax":
                if (_e.type == (int)SolvonorEventType.PARAM_START)
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamJump, compTransform.position, string.Format("{0}|{1}", "1", ctlParam.setting.jumpCountMax));
                }
                else
                {
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamJump, compTransform.position, string.Format("{0}|{1}|{2}", "0", ctlParam.setting.jumpCountMax, ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamJump)));
                }
                break;
        }
    }

    private bool CheckBatteryRevive(TYPE_GAMEOVER _type)
    {
        // Each battery revive costs 2 energy, and the car survives only if energy is still above 0
        // afterwards. With 3 energy it drops to 1 and revives. With 2 it drops to 0: the damage
        // event still fires, but false is returned and death goes on. With 1, nothing happens.
        var damage = 2;

        if (ctlParam.energy.remains >= damage)
        {
            ctlParam.energy.Incr(-damage);
            G.ED.DispatchEvent(EventCreator.BatteryDamageEvent(damage));

            if (ctlParam.energy.remains > 0)
            {
                ExplosionAndRevive();
                G.ED.DispatchEvent(EventCreator.GameOverFxEvent(compTransform.position, _type));

                // The game is paused here, after the explosion and game-over effect are sent and
                // before the revive event is dispatched.
                Game.isPaused = true;

                G.ED.DispatchEvent(EventCreator.BatteryReviveEvent(compTransform.position));

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An owned revive is used at once. Failing that, a purchasable revive pauses the game, marks
    /// the car dead and opens the confirm popup, whose callback is ProcRollback. True is returned
    /// in both cases so ProcDead stops and does not run the base death.
    /// </summary>
    private bool CheckItemRevive()
    {
        if (ctlParam.revive.available)
        {
            ExplosionAndRevive();

            ctlParam.revive.Use();
            G.ED.DispatchEvent(EventCreator.ReviveEvent(compTransform.position));
            Revive(TYPE_REVIVE.item);

            return true;
        }
        else if (ctlParam.revive.canBuy)
        {
            Game.isPaused = true;

            isDead = true;

            var popup = PopupControl.OpenPopup(TYPE_POPUP.gameRollbackConfirm) as PanelGameRollbackBuyConfirm;
            popup.Init((TYPE_REVIVE _reviveType) =>
            {
                ProcRollback(_reviveType);
            });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Kept so ProcRollback can finish the original death with the same cause when the player
    /// declines the purchase.
    /// </summary>
    private TYPE_GAMEOVER gameoverTypeCache;

    /// <summary>
    /// Cleanup runs on every call: log, floor detach, balloon, shield, trail, actions, active
    /// ability and fever. Revives are tried only afterwards.
    /// </summary>
    public override void ProcDead(TYPE_GAMEOVER _type)
    {
        gameoverTypeCache = _type;

        ctlLogger.AddActionDead(pos, _type);

        helper.RemoveMovingFloor(compTransform);

        HideBalloon();

        if (gfxTrailType == TYPE_ITEM.shield)
        {
            DestroyShield();
        }

        RemoveGfxTrail(TYPE_ITEM.none);

        mgrAction.Clear();
        mgrAbility.CancelActive();
        ctlParam.fever.Reset();

        // The none and exit causes skip both revive paths and go straight to the base death.
        // Battery revive is tried before item revive, and item revive only when the rule allows
        // reviving.
        if (_type != TYPE_GAMEOVER.none && _type != TYPE_GAMEOVER.exit)
        {
            if (CheckBatteryRevive(_type))
            {
                return;
            }

            if (Game.gameRule.canRevive)
            {
                if (CheckItemRevive())
                {
                    return;
                }
            }
        }

        base.ProcDead(_type);

        G.ED.DispatchEvent(EventCreator.GameOverEvent(compTransform.position, _type));
    }

    /// <summary>
    /// Unpauses and passes the choice to revive.Buy, even when it is none. With none, ProcDead runs
    /// again with the cached cause, repeating cleanup and the revive checks.
    /// </summary>
    public void ProcRollback(TYPE_REVIVE _reviveType)
    {
        Game.isPaused = false;

        ctlParam.revive.Buy(_reviveType);

        if (_reviveType != TYPE_REVIVE.none)
        {
            isDead = false;

            G.ED.DispatchEvent(EventCreator.BatteryReviveShowEvent(ctlParam.revive.lastPosition));

            G.ED.DispatchEvent(EventCreator.ReviveEvent(compTransform.position));
            Revive(_reviveType);
        }
        else
        {
            ProcDead(gameoverTypeCache);
        }
    }

    /// <summary>
    /// Restores the model's tilt and height before the parameters are reset at the car's transform.
    /// The revive is recorded only when a ghost recorder exists, whatever canRecordGhost is.
    /// </summary>
    public void Revive(TYPE_REVIVE _reviveType)
    {
        Show();

        modelTransform.localRotation = Quaternion.identity;
        modelTransform.SetLocalPositionY(0);

        if (ghostRec != null)
        {
            ghostRec.AddAction(TYPE_GHOST_ACTION.actRevive, compTransform.position, string.Format("{0}", ctlParam.revive.ToString()));
        }

        ctlParam.Revive(compTransform, _reviveType);

        ctlLogger.AddActionRevive(pos, _reviveType);

        // A money or watch revive sets the matching result flag to "Y". An item revive leaves both
        // flags unchanged.
        if (_reviveType == TYPE_REVIVE.money)
        {
            Game.result.reviveMoney = "Y";
        }
        if (_reviveType == TYPE_REVIVE.watch)
        {
            Game.result.reviveWatch = "Y";
        }

        if (ctlPet != null)
        {
            ctlPet.Reset();
        }

        ctlGame.UpdateStatus();

        // Every revive ends with a momentary shield of 1.0.
        ctlParam.status.SetMomentaryShield(1.0f);
    }

    /// <summary>
    /// A lap ends here only when the sign is ready and the track has no end sign. On tracks with an
    /// end sign, the lap ends on leaving that sign.
    /// </summary>
    public override void OnEnterSignStart(SignStart _sign)
    {
        if (false == _sign.isReady)
        {
            return;
        }

        if (ctlGame.mgrTrack.endSignTransform != null) return;

        OnEndLap(_sign.compTransform);
    }

    public override void OnExitSignStart(SignStart _sign)
    {
    }

    public override void OnEnterSignEnd(SignEnd _sign)
    {
        // Control is taken away on entering the end sign. Leaving it completes the lap.
        controlable = false;
    }

    public override void OnExitSignEnd(SignEnd _sign)
    {
        OnEndLap(_sign.compTransform);
    }

    public override void OnEnterSignCheck(SignCheck _sign)
    {
        G.ED.DispatchEvent(EventCreator.ActionCheckPointEvent(_sign.transform.position));

        ctlGame.mgrTrack.TouchCheckPoint(_sign);
        // A checkpoint revive point is at the sign itself, unlike lap ends, which are one
        // direction step ahead.
        ctlParam.SetReviveData(_sign.compTransform.position, _sign.compTransform.rotation, roadPathChecker.pathIdx);
    }

    private void OnEndLap(Transform _sign)
    {
        ctlGame.mgrTrack.TouchCheckPoint(null);
        // The revive point is one step past the sign along its facing, as in StartRace.
        ctlParam.SetReviveData(_sign.position + Constants.DIRECTIONS[_sign.rotation.ToDirIndex()], _sign.rotation, roadPathChecker.pathIdx);
        G.ED.DispatchEvent(EventCreator.LapEndEvent(pos));
    }

    public override void OnGameOver(bool _isClear)
    {
        // gameEnd is recorded only on a clear, but the recorder is stopped on any game over when
        // recording is allowed, before the base handler runs.
        if (_isClear)
        {
            if (canRecordGhost)
            {
                ghostRec.AddAction(TYPE_GHOST_ACTION.gameEnd, compTransform.position);
            }
        }

        if (canRecordGhost)
        {
            ghostRec.Stop();
        }

        base.OnGameOver(_isClear);
    }

    protected override bool CanUpdatingMove()
    {
        // Game-over checks in the coroutine are gated by this, so a cancelled update or an active
        // teleport suspends them.
        return cancelUpdate == false && ctlParam.teleport.active == false;
    }

    private bool startCheckingGameOver = false;

    private void StartCheckingGameOver()
    {
        startCheckingGameOver = true;
    }

    /// <summary>
    /// The first loop idles in 0.1 second steps until StartCheckingGameOver. The second loop never
    /// ends. Later checks override earlier ones, so empty energy beats falling, which beats wrong
    /// road. This is a different priority from CheckGameOver.
    /// </summary>
    private IEnumerator CheckGameOver_Coroutine()
    {
        while (true)
        {
            if (startCheckingGameOver)
                break;
            yield return new WaitForSeconds(0.1f);
        }
        TYPE_GAMEOVER gameoverType = TYPE_GAMEOVER.none;
        bool isLocatedOnRoad = true;
        while (true)
        {
            if (CanUpdatingMove())
            {
                // The grounded flag passed to the track is true only when the character is
                // grounded and not on a slope.
                isLocatedOnRoad = ctlGame.mgrTrack.IsLocatedOnRoad(compTransform, ctlParam.slope.isLocated == false && ctlCharacter.isGrounded);

                if (!isLocatedOnRoad)
                {
                    gameoverType = TYPE_GAMEOVER.wrongRoad;
                }

                if (ctlGame.mgrTrack.IsFalling(compTransform))
                {
                    gameoverType = TYPE_GAMEOVER.falling;
                }

                if (ctlParam.energy.remains == 0 && ctlParam.move.speedPercent == 0)
                {
                    gameoverType = TYPE_GAMEOVER.emptyEnergy;
                }

                if (hitStatus.IsHitForward())
                {
                    if (isActor)
                    {
                        ShowBalloon();
                    }

                    ctlGame.mgrTrack.SetActiveTutorialSign();
                }

                if (gameoverType != TYPE_GAMEOVER.none)
                {
                    ProcDead(gameoverType);
                    // Reset after each death so that a revived car does not die again from the
                    // same stale cause.
                    gameoverType = TYPE_GAMEOVER.none;
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
