/*
 * Declares an empty subclass that takes every behavior of the race result row unchanged.
 */
using UnityEngine;

public class ItemPanelGameClearRace2 : ItemPanelGameRaceResultBase
{
}
