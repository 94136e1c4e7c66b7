/*
 * Fills a scroll view with event shop rows built from the given item data.
 */
using System.Collections.Generic;

public class EventShopList : ScrollViewBase
{
    public void Init(List<ScrollViewItemBase.DataBase> _itemDataList)
    {
        Init("Scene/PanelItems/ItemEventShopList", _itemDataList);
    }
}
