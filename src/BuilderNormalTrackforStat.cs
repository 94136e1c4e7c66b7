/*
 * The class has no members, so attaching it adds no behaviour of its own.
 */
using UnityEngine;

public sealed class BuilderNormalTrackForStat : MonoBehaviour
{
    
}
