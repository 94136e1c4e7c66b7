/*
 * Shows how far the car has gone along the road path as a progress bar. Awake hides the bar and
 * subscribes to road-path init and battery-revive events, and OnDestroy unsubscribes. On init,
 * each path segment is measured, turned into a fraction of the total and summed into start
 * offsets. Each frame, the bar is set to the current segment's start offset plus the share of that
 * segment already covered, clamped to 0.02–0.98.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 距離インジケータウィジェットクラス
/// </summary>
public class WidMoveDistance : MonoBehaviour
{
	private GameObject		shape;
	private UIProgressBar	progressBar;
	private RoadPathChecker	roadPathChecker;
	private Transform		car;
	
	private int				pathCount;
	private float			distTotal;
	private float			pValue;

	private List<float>		distList;
	private List<float>		sizeList;
	private List<float>		progList;

	/// <summary>
	/// start stays false until OnInitRoadPath has built the lists, which keeps Update and the
	/// revive handler idle until then.
	/// </summary>
	private bool			start;

	/// <summary>
	/// 起動時処理
	/// </summary>
	private void Awake()
	{
		shape = transform.Find("Shape").gameObject;
		NGUITools.SetActive(shape, false);

		progressBar = transform.Find("Shape/PbarDistance").GetComponent<UIProgressBar>();
		progressBar.value = 0.02F;

        G.ED.AddEventListener<EGameEvent> (SolvonorEventType.ROAD_PATH_INIT, OnInitRoadPath);
        G.ED.AddEventListener<EGameEvent> (SolvonorEventType.ARRIVE_TO_ROAD_PATH, OnArriveToRoadPath);
        G.ED.AddEventListener<EGameEvent> (SolvonorEventType.BATTERY_REVIVE_SHOW, OnBatteryReviveShow);
    }

    /// <summary>
    /// 破棄時処理
    /// </summary>
    private void OnDestroy()
    {
        G.ED.RemoveEventListener<EGameEvent> (SolvonorEventType.ROAD_PATH_INIT, OnInitRoadPath);
        G.ED.RemoveEventListener<EGameEvent> (SolvonorEventType.ARRIVE_TO_ROAD_PATH, OnArriveToRoadPath);
        G.ED.RemoveEventListener<EGameEvent> (SolvonorEventType.BATTERY_REVIVE_SHOW, OnBatteryReviveShow);
    }

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    private void Update ()
    {
		if (!start) {return;}
		if (car == null) {return;}
		// The distance from the car to roadPathChecker.pos is subtracted from the segment length,
		// so the bar reaches the segment's end when the car is at pos; in a 100-long segment, 40
		// away gives 60 covered.
		float dist = distList[roadPathChecker.pathIdx] - Vector3.Distance(car.position, roadPathChecker.pos);
		// Continuing that example, if this is segment 1 with a start offset of 0.5 and a size of
		// 0.25, the result is 0.5 + 0.6 × 0.25 = 0.65.
		pValue = progList[roadPathChecker.pathIdx] + ((dist / distList[roadPathChecker.pathIdx]) * sizeList[roadPathChecker.pathIdx]);
		// The clamp also catches a car farther than a segment length from pos, which would make
		// dist negative.
		if (0.02F > pValue) {pValue = 0.02F;}
		if (0.98F < pValue) {pValue = 0.98F;}
		progressBar.value = pValue;
	}

	/// <summary>
	/// 経路案内初期化イベント
	/// </summary>
	private void OnInitRoadPath (EGameEvent _e)
	{
		roadPathChecker = _e.roadPathChecker;
		car = _e.carControl.transform;
		pathCount = _e.roadPathNum;
		
		distTotal = 0F;
		distList = new List<float>();
		sizeList = new List<float>();
		progList = new List<float>();
		// Segment 0 runs from the last point back to the first, so distList[i] is the segment
		// ending at point i; for points A, B, C the segments are C→A, A→B, B→C.
		float dist = Vector3.Distance(roadPathChecker.pathList[pathCount - 1], roadPathChecker.pathList[0]);
		distList.Add(dist);
		distTotal += dist;
		for (int i = 1; i < pathCount; i++) {
			dist = Vector3.Distance(roadPathChecker.pathList[i - 1], roadPathChecker.pathList[i]);
			distList.Add(dist);
			distTotal += dist;
		}

		for (int i = 0; i < pathCount; i++) {
			// The fractions sum to 1; segments of 100, 50 and 50 give 0.5, 0.25 and 0.25.
			sizeList.Add(distList[i] / distTotal);
		}
		
		// progList holds pathCount+1 running totals, where entry i is the fraction before segment
		// i; for the example above that gives 0, 0.5, 0.75 and 1.
		progList.Add(0F);
		for (int i = 0; i < pathCount; i++) {
			progList.Add(progList[i] + sizeList[i]);
		}
		
		NGUITools.SetActive(shape, true);

		start = true;
	}

	/// <summary>
	/// 経路移動開始イベント
	/// </summary>
	private void OnArriveToRoadPath (EGameEvent _e)
	{
		
	}

	/// <summary>
	/// バッテリーリバイブイベント
	/// </summary>
	private void OnBatteryReviveShow (EGameEvent _e)
	{
		if (!start) {return;}
		
		// A revive puts the bar back at the start of the current segment.
		pValue = progList[roadPathChecker.pathIdx];
		if (0.02F > pValue) {pValue = 0.02F;}
		if (0.98F < pValue) {pValue = 0.98F;}
		progressBar.value = pValue;
	}
}
