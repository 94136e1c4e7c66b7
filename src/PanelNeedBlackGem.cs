/*
 * Notice panel that calls the base Init after setup, leaving both labels as authored.
 */
using UnityEngine;

public class PanelNeedBlackGem : PanelConfirmBase
{
    protected override void InitPanel()
    {
        base.InitPanel();

        Init();

    }

}
