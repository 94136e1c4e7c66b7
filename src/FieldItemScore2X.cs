/*
 * Pickup item whose type is set to score2x after the base Awake.
 */
using UnityEngine;
public class FieldItemScore2X : FieldItemBase
{
	protected override void Awake()
	{
		base.Awake();
		itemType = TYPE_ITEM.score2x;
	}
}
