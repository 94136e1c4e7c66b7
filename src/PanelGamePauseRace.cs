/*
 * Pause menu that, during a replay, exits at once as if the exit had been confirmed, and otherwise
 * keeps the base exit behavior.
 */
using UnityEngine;

public class PanelGamePauseRace : PanelGamePauseBase
{
	private bool isReplay;
	
	public void Init(bool isReplay)
	{
		this.isReplay = isReplay;
	}
	
    public override void OnClick_Exit()
    {
		if (isReplay)
		{
			OnClick_Exit_Yes();
			return;
		}

        base.OnClick_Exit();
    }
}
