/*
 * Empty subclass that uses the ranking base exactly as it stands.
 */
using UnityEngine;

public class RankRace2Clear : RaceRankBase
{

}
