/*
 * Pause panel for crazy mode; all behaviour comes from PanelGamePauseBase.
 */
using UnityEngine;

public class PanelGamePauseCrazy : PanelGamePauseBase
{


}
