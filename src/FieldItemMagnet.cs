/*
 * Pickup item whose type is set to magnet after the base Awake.
 */
using UnityEngine;

public class FieldItemMagnet : FieldItemBase
{
	protected override void Awake()
	{
		base.Awake();
		itemType = TYPE_ITEM.magnet;
	}
}
