/*
 * Shows a row that holds a fixed set of sub-item slots, filling the first slots from
 * Data.subDataList and hiding the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemKeyAskList : ScrollViewItemBase
{
    public new class Data : ScrollViewItemBase.DataBase
    {
        public List<ItemKeyAskListSub.Data> subDataList;

        public Data(int _dataID) : base(_dataID) {}
    }

    [SerializeField]
    private List<ItemKeyAskListSub> subList;

    private Data realData;

    public override void SetData(ScrollViewItemBase.DataBase _data)
    {
        base.SetData(_data);
        realData = _data as Data;

        // Every slot is hidden first so slots left over from a longer previous list disappear;
        // subDataList must have no more entries than subList has slots.
        for (int i = 0; i < subList.Count; ++i)
            subList[i].gameObject.SetActive(false);
        for (int i = 0; i < realData.subDataList.Count; ++i)
        {
            subList[i].gameObject.SetActive(true);
            subList[i].SetData(realData.subDataList[i]);
        }
    }
}
