/*
 * Pickup item whose type is set to giant after the base Awake.
 */
using UnityEngine;

public class FieldItemGiant : FieldItemBase
{
	protected override void Awake()
	{
		base.Awake();
		itemType = TYPE_ITEM.giant;
	}
}
