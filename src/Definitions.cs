/*
 * Shared definitions: game state and coordinate enums, a serializable camera settings record,
 * achievement states and build target name strings.
 */
using UnityEngine;
using System;

public enum GAME_STATE
{
	/// <summary>
	/// Numbered from 1, so default value 0 matches no state.
	/// </summary>
	loading = 1,
	beforeStart = 2,
	playing = 3,
	beforeRevive = 4
}
    
/// <summary>
/// Serializable, so Unity saves these fields when a serialized component holds the struct.
/// </summary>
[System.Serializable]
public struct GameCameraSetting
{
	public float fov;
	public float fovLow;
	public float fovHigh;
	public float dist;
	public float distRev;
	public float distRatio;
	public float lerp;
	public float lerpRev;
}
    
public enum COORDINATE_SYSTEM
{
	normal = 1,
	/// <summary>
	/// These values jump from 1 to 11, so they cannot index an array directly.
	/// </summary>
	toUnit5 = 11,
	toNormal = 12
}

public enum AchievementState
{
    Progress = 0,
    Reward,
    End, 

    /// <summary>
    /// Count is 3, the number of states before it, not a real state.
    /// </summary>
    Count
}


public static class BuildTargetNameKeys
{
    public const string TARGET_433 = "433";
	public const string TARGET_AU = "AU";
	public const string TARGET_BAZAAR = "BAZAAR";
	public const string TARGET_LINE = "LINE";
	public const string TARGET_MSPORTS = "MSPORTS";
    public const string TARGET_ONE = "ONE";
    public const string TARGET_STEAM = "STEAM";
    public const string TARGET_UNIT5 = "UNIT5";
    public const string TARGET_JALLAVEX = "JALLAVEX";
}
