/*
 * Stage pause panel that adds nothing to PanelGamePauseBase; all its behaviour is inherited.
 */
#region

using DG.Tweening;
using UnityEngine;

#endregion

public class PanelGamePauseStage : PanelGamePauseBase
{
}
