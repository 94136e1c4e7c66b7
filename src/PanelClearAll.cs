/*
 * Destroys itself with a tween on close or instantly on play, and clears the normal block screen
 * once LazyStart runs.
 */
using UnityEngine;

public class PanelClearAll : BasePanel
{
	public override void Close()
	{
		DestroyWithTween();
	}

	public override void LazyStart()
    {
        base.LazyStart();
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    public void OnClick_Close()
	{
		Close();
	}

	public void OnClick_Play()
	{
		DestroyWithoutTween();
	}


}
