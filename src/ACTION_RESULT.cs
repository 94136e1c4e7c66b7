/*
 * Three-level action outcome rating, numbered from 1, so default value 0 matches no member.
 */
using UnityEngine;

public enum ACTION_RESULT
{
	bad = 1,
	good = 2,
	great = 3
}
