/*
 * Declares StartCounter with an empty body, so all of its behavior comes from CounterBase.
 */
using UnityEngine;
using DG.Tweening;

public class StartCounter : CounterBase
{
}
