/*
 * Pet version of the detail panel: the current pet's pid marks the selected item, and selecting
 * copies the shown pet data to G.ME.pet, dispatches a change event and redraws the buttons.
 */
using UnityEngine;

public class InvenDetailInfoPet : InvenDetailInfoBase
{
    protected override int GetCurPID()
    {
        return G.ME.pet.pid;
    }

    protected override void OnClick_Select()
    {
        G.ME.pet = (curData as PanelInvenPet.Data).petData;
        G.ED.DispatchEvent(EventCreator.ChangeMyPetOnUI());

        SetSelectButtonState();
    }

    protected override void OnClick_Gatcha()
    {
    }
}
