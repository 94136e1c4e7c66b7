using UnityEngine;

public class InvenDetailInfoSolvonor : InvenDetailInfoBase
{
    protected override int GetCurPID()
    {
        return G.ME.car.pid;
    }

    protected override void OnClick_Select()
    {
        // curData must be a PanelInvenSolvonor.Data; any other type gives null from the as cast.
        G.ME.car = (curData as PanelInvenSolvonor.Data).solvonorData;
        // This event makes SkillIconControl redraw the skill icons for the new solvonor.
        G.ED.DispatchEvent(EventCreator.ChangeMySolvonorOnUI());

        SetSelectButtonState();
    }

    protected override void OnClick_Gatcha()
    {
    }
}
