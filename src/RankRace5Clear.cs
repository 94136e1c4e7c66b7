/*
 * A ranking component that adds nothing to its base class.
 */
using UnityEngine;

public class RankRace5Clear : RaceRankBase
{

}
