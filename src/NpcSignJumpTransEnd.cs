/*
 * Marker with no behaviour of its own, used as the target of the jump-transition signs.
 */
using UnityEngine;

public class NpcSignJumpTransEnd : NpcSignBase
{

}
