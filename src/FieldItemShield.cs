/*
 * Pickup item whose type is set to shield after the base Awake.
 */
using UnityEngine;
public class FieldItemShield : FieldItemBase
{
	protected override void Awake()
	{
		base.Awake();
		itemType = TYPE_ITEM.shield;
	}
}
