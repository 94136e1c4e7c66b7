/*
 * Fills a skill-description slot from the second entry of the item's collection skill info. desc2
 * gives the text, icon2 the sprite, and show2 picks the enabled or disabled layout in
 * InvenSkillDescBase.
 */
using UnityEngine;

public class InvenCollectionBonusDesc : InvenSkillDescBase
{
    //============================================================
    // ●Virtual method
    //============================================================         
    protected override string GetDescText()
    {
        return invenData.GetCollectionSkillInfo().desc2;
    }

    protected override string GetIconName()
    {
        return invenData.GetCollectionSkillInfo().icon2;
    }

    protected override bool IsEnabled()
    {
        return invenData.GetCollectionSkillInfo().show2;
    }
}
