/*
 * Fills a skill-description slot from the first entry of the item's collection skill info. desc1
 * gives the text, icon1 the sprite, and show1 picks the enabled or disabled layout in
 * InvenSkillDescBase.
 */
using UnityEngine;

public class InvenCollectionSkillDesc : InvenSkillDescBase
{
    //============================================================
    // ●Virtual method
    //============================================================         
    protected override string GetDescText()
    {
        return invenData.GetCollectionSkillInfo().desc1;        
    }

    protected override string GetIconName()
    {
        return invenData.GetCollectionSkillInfo().icon1;
    }

    protected override bool IsEnabled()
    {
        return invenData.GetCollectionSkillInfo().show1;
    }
}
