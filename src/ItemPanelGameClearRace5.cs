/*
 * Adds no members; each field and method comes from the result row base.
 */
using UnityEngine;

public class ItemPanelGameClearRace5 : ItemPanelGameRaceResultBase
{
}
