/*
 * An empty subclass of the race result row, with no behavior of its own.
 */
using UnityEngine;

public class ItemPanelGameFailRace2 : ItemPanelGameRaceResultBase
{
}
