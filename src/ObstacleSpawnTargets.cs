/*
 * Exposes an inspector-assigned array of target Transforms and holds no logic.
 */
using UnityEngine;

public class ObstacleSpawnTargets : MonoBehaviour {
	public Transform[] targets;
}
