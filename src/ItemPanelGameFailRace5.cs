/*
 * Inherits the whole result row as it stands, adding nothing to the base class.
 */
using UnityEngine;

public class ItemPanelGameFailRace5 : ItemPanelGameRaceResultBase
{
}
