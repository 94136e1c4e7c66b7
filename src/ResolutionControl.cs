/*
 * Picks a render resolution from the stored quality setting and the screen size recorded in Awake,
 * keeping the aspect ratio. It hides the switch behind a black block screen for 0.2 s. Init
 * subscribes to quality-change events, which re-run the same path with an empty callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class ResolutionControl : SingletonMB<ResolutionControl> {
    private readonly int WQHD_WIDTH     = 2560;
    private readonly int FULL_HD_WIDTH  = 1920;
    private readonly int HD_WIDTH       = 1280;

    /// <summary>
    /// Recorded in Awake and never updated, so every later decision uses the device's starting
    /// size, not the current one.
    /// </summary>
    private int originWidth;
    private int originHeight;

    public void Init() {
        AddListeners();
    }
    
    public void SetResolutionByQuality(Action _onEnd) {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.black);

        if (MathUtil.IsSame(UserStorage.Setting.gameQuality, UserStorage.QUALITY_HIGH)) {
            SetResolution_Device();
        } else if (MathUtil.IsSame(UserStorage.Setting.gameQuality, UserStorage.QUALITY_NORMAL)) {
            SetResolution_Device();
        } else {
            SetResolution_OneLowThanDevice();
        }

        StartCoroutine(DoAfterDelay(0.2f, () => {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.black);
            _onEnd();
        }));
    }

    public bool IsWQHD() {
        return WQHD_WIDTH <= originWidth;
    }

    private void Awake() {
        originWidth     = Screen.width;
        originHeight    = Screen.height;
    }

    private void AddListeners() {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
    } 

    private bool IsFullHD() {
        // True for recorded widths from 1920 up to 2559.
        return (false == IsWQHD()) && (false == (FULL_HD_WIDTH > originWidth));
    }

    private void SetResolution_Device() {
        // A WQHD device (2560 or wider) is capped at 1920 wide.
        if (IsWQHD()) {
            SetResolution(FULL_HD_WIDTH);
        } else {
            SetResolution(originWidth);
        }
    }

    private void SetResolution_OneLowThanDevice() {
        // Low quality drops WQHD and full-HD devices to 1280 wide. Narrower devices keep their
        // current resolution.
        if (IsWQHD() || IsFullHD()) {
            SetResolution(HD_WIDTH);
        }
    }

    private void SetResolution(int _targetWidth) {
        // Integer math keeps the aspect ratio: 1920 * 1440 / 2560 = 1080.
        var _height = _targetWidth * originHeight / originWidth;
        Screen.SetResolution(_targetWidth, _height, true);
    }

    private IEnumerator DoAfterDelay(float _delay, Action _do){
        yield return new WaitForSeconds(_delay);
        _do();
    }

    private void OnChangeGameQuality(EUIEvent _e) {
        SetResolutionByQuality(() => {});
    }
}
