using UnityEngine;

public class ItemStageMapBlock : MonoBehaviour
{
	public bool reward;            // true면 보상 노드, false면 노멀 노드
	public int stageNum;
	public int pathOrder;  // 경로의 번호.

	/// <summary>
	/// Output is "reward,stageNum,pathOrder" with reward as 1 or 0, e.g. "1,12,3".
	/// </summary>
	public override string ToString()
	{
		return string.Format("{0},{1},{2}", reward ? 1 : 0, stageNum, pathOrder);
	}
}
