/*
 * Declares no members; the whole ranking behavior comes from RaceRankBase.
 */
using UnityEngine;

public class RankRace2Fail : RaceRankBase
{

}
