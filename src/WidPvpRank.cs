/*
 * Shows each player's place on the PVP rank gauge. Init pairs each car with a rank tag in list
 * order, hides unused tags, keys the tags by user uid and records the starting uid order.
 * UpdateRank sorts the car list in place and gives each tag its new rank. FocusUser cycles through
 * the starting uid order, turning the camera to that car and framing its tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PVP順位ゲージウィジェットクラス
/// </summary>
public class WidPvpRank : MonoBehaviour
{
	public ItemGhostUserRankTag[] sprUsers;

	private bool inited = false;
	private GameModeBase			ctlGame;
	private List<CarControl>		userCars;
	private Dictionary<string, ItemGhostUserRankTag> userTags = new Dictionary<string, ItemGhostUserRankTag>();
	private List<string>			userUids = new List<string>();
	private int						focusIdx = 0;

	public WidPvpRank ()
	{	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init (List<CarControl> _userCars)
	{
		userCars = _userCars;

		// Tags beyond the number of cars are hidden.
		for (int i = userCars.Count; i < sprUsers.Length; i++) {
			NGUITools.SetActive(sprUsers[i].gameObject, false);
		}
		
		for (int i = 0; i < userCars.Count; i++) {
			ItemGhostUserRankTag item = sprUsers[i];
			// Panel depths go 450, 460, 470 and so on, so later tags draw above earlier ones.
			item.Init(userCars[i].userInfo, 450 + (i * 10));
			// Starting ranks simply follow the list order.
			item.SetRank(i + 1);
			userTags[userCars[i].userInfo.uid] = item;
			// userUids keeps the starting order even after the car list is sorted, and focusing
			// walks this order.
			userUids.Add(userCars[i].userInfo.uid);
		}

		inited = true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init (
		GameModeBase _ctlGame,
		List<CarControl> _userCars
		)
	{
		Init (_userCars);
		
		// Only this overload sets ctlGame, which FocusUser needs for the camera.
		ctlGame = _ctlGame;

		for (int i = 0; i < userCars.Count; i++) {
			if (G.ME.uid == userCars[i].userInfo.uid) {
				sprUsers[i].ToggleFrame(true);
			}
		}
	}

	/// <summary>
	/// 順位更新
	/// </summary>
	public void UpdateRank ()
	{
		if (!inited) {return;}
		
		// userCars is the list the caller passed in, so the caller sees the new order too.
		userCars.Sort(RankSort);
		for (int i = 0; i < userCars.Count; i++) {
			userTags[userCars[i].userInfo.uid].SetRank(i + 1);
		}
	}
	
	/// <summary>
	/// プレイヤー順位のソート
	/// </summary>
	int RankSort (CarControl _a, CarControl _b)
	{
		// Goalしているユーザを高順位にする
		if (_a.isFinish && !_b.isFinish) { return -1; }
		if (!_a.isFinish && _b.isFinish) { return 1; }
		if (_a.isFinish && _b.isFinish) {
			// Finished cars compare by lap time in rounded milliseconds; 12.3456 s against 12.3450
			// s gives 0.6, which rounds to 1, so a sorts after b.
			return Mathf.RoundToInt (_a.lapTime * 1000F - _b.lapTime * 1000F);
		}
		// どちらもゴールしていない場合はスコアで優劣を決める。
		if (_a.roadPathChecker.score == _b.roadPathChecker.score) { return 0; }
		// For unfinished cars, the one with the higher roadPathChecker score sorts after the
		// other.
		return _a.roadPathChecker.score > _b.roadPathChecker.score ? 1 : -1;
	}
	
	/// <summary>
	/// ユーザにフォーカスする
	/// </summary>
	public void FocusUser ()
	{
		// The index wraps to 0 at the car count, so with three cars focus goes 0, 1, 2, 0.
		focusIdx++;
		if (focusIdx == userCars.Count) {
			focusIdx = 0;
		}
		FocusUser(focusIdx);
	}
	
	public void FocusUser (int _idx)
	{
		focusIdx = _idx;

		for (int i = 0; i < userCars.Count; i++) {
			string uid =  userCars[i].userInfo.uid;
			// Matching by uid is needed because sorting reorders userCars, while userUids keeps
			// the starting order.
			if (uid == userUids[focusIdx]) {
				// カメラをユーザに向ける			
				ctlGame.SetCameraFollowTarget(userCars[i].transform);
				userTags[uid].ToggleFrame(true);
			} else {
				userTags[uid].ToggleFrame(false);
			}
		}
	}
	
	private void OnClick_User (int _idx)
	{
		// ユーザを覗き見る
		FocusUser(_idx);
	}
}
