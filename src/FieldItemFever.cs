/*
 * Pickup item whose type is set to fever after the base Awake.
 */
using UnityEngine;

public class FieldItemFever : FieldItemBase
{
	protected override void Awake()
	{
		base.Awake();
		itemType = TYPE_ITEM.fever;
	}
}
