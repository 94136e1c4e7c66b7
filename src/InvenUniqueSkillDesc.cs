/*
 * Fills a skill-description slot with the item's unique skill text and icon. With no IsEnabled
 * override, it always uses the enabled layout.
 */
using UnityEngine;

public class InvenUniqueSkillDesc : InvenSkillDescBase
{
    //============================================================
    // ●Virtual method
    //============================================================         
    protected override string GetDescText()
    {
        return invenData.GetUniqueSkillDesc();
    }

    protected override string GetIconName()
    {
        return invenData.GetUniqueSkillIconName();
    }
}
