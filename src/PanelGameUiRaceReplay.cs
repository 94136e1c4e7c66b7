/*
 * In-race interface for a replay, with live ranking, lap time, and buttons that cycle the playback
 * speed, the camera preset and the focused car. Init sets the starting speed, the lap count, the
 * ranking and the focus on the player's car, and keeps the replay buttons hidden until LazyInit.
 * Speed and camera indexes wrap around their arrays, writing Game.timeScale or resetting the
 * game's camera setting.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameUiRaceReplay : PanelGameUiBase
{
	public WidPvpRank pvpRank;

	[SerializeField]
	private GameCameraSetting[] camSettings;
	[SerializeField]
	private UILabel lblCamera;
 
    [SerializeField]
    private float[] speedSettings;
    [SerializeField]
    private UILabel lblSpeed;

    [SerializeField]
    private List<GameObject> replayControlButtonList;

    /// <summary>
    /// Both indexes start at 0, so the first camera preset and the first speed entry are used at
    /// the start.
    /// </summary>
    private int camIdx;
    private int spdIdx;

	public void Init(GameModeBase _ctlGame, List<CarControl> _userCars)
	{
        // Assigned directly instead of through base.Init; UpdateStatus below also skips the base
        // and reads the lap manager itself.
        ctlGame = _ctlGame;

        // speedSettings must hold at least one entry; index 0 sets the starting Game.timeScale.
        Game.timeScale = speedSettings[spdIdx];
        lblSpeed.text = string.Format("X {0:0.0}", Game.timeScale);
        lapTime.Init(ctlGame.mgrLap.totalLap);
		pvpRank.Init(ctlGame, _userCars);

        // The result is -1 if the player is not among the cars; the first car is focused then.
        int idx = _userCars.FindIndex(e => e.userInfo.uid == G.ME.uid);
        
        pvpRank.FocusUser(Mathf.Max(idx, 0));

        // The replay controls stay hidden until LazyInit shows them again.
        for (int i = 0; i < replayControlButtonList.Count; i++)
        {
            NGUITools.SetActive(replayControlButtonList[i].gameObject, false);
        }
	}

    public void LazyInit(List<CarControl> _userCars)
    {
        // The camera label is 1-based, so index 0 displays as "CAM 1".
        lblCamera.text = string.Format("CAM {0}", (camIdx+1).ToString());

        for (int i = 0; i < replayControlButtonList.Count; i++)
        {
            NGUITools.SetActive(replayControlButtonList[i].gameObject, true);
        }
    }

	public override void UpdateStatus()
	{
		// Lap values update only while the lap display is active; the ranking updates on every
		// call.
		if(lapTime.gameObject.activeSelf)
        {
    		lapTime.UpdateLapCount(ctlGame.mgrLap.currentLap);
    		lapTime.UpdateTime(ctlGame.mgrLap.time);
        }

		pvpRank.UpdateRank();
	}

    public void OnClick_ChangeSpeed()
    {
        // Cycles through the speed entries, e.g. with 3 of them index 2 wraps back to 0, and
        // applies the chosen entry to Game.timeScale.
        spdIdx++;
        
        if(spdIdx == speedSettings.Length)
        {
            spdIdx = 0;
        }

        Game.timeScale = speedSettings[spdIdx];
        lblSpeed.text = string.Format("× {0:0.0}", Game.timeScale);
    }

    public void OnClick_ChangeFocus()
    {
        pvpRank.FocusUser();
    }

    public void OnClick_ChangeCameraSetting()
    {
        camIdx++;

        // With 2 presets the index runs 0, 1, 0, and each step resets the game's camera setting to
        // the chosen preset.
        if (camIdx == camSettings.Length)
        {
            camIdx = 0;
        }

        ctlGame.ResetSetting(camSettings[camIdx]);

        lblCamera.text = string.Format("CAM {0}", (camIdx+1).ToString());
    }
}
