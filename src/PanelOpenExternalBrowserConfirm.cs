/*
 * Yes/no dialog whose Init replaces the confirm callback so that only a yes answer opens the given
 * URL through DeviceService; title and description follow the base rules.
 */
using System;

using UnityEngine;

public class PanelOpenExternalBrowserConfirm : PanelConfirm2Base
{
    public void Init(String url, String title = null, String desc = null)
    {
        onConfirm = (isYes) =>
        {
            if(isYes)
            {
                DeviceService.OpenUrl(url);
            }
        };

        StartTweenDelay(() =>
        {
            if(!String.IsNullOrEmpty(title)) lbTitle.text = title;
            if(!String.IsNullOrEmpty(desc)) lbDesc.text = desc;
        });
    }
}
