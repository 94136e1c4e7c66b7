/*
 * Inherits every member of the ranking base without any change.
 */
using UnityEngine;

public class RankRace5Fail : RaceRankBase
{

}
