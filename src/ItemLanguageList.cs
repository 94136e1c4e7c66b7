/*
 * Scroll-view row for one language: SetData shows the name localized from "@LN_" plus the code,
 * and a click passes this row's WrapIndex and data to the owning scroll view.
 */
using UnityEngine;

public class ItemLanguageList : ScrollViewItemBase
{
    public class Data : ScrollViewItemBase.DataBase
    {
        public string languageName = string.Empty;
        public Data(int _dataID) : base(_dataID) { }
    }

    UILabel languageName;

    Data realData;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);
        realData = _data as Data;

        languageName.text = Localization2.Get("@LN_" + realData.languageName);
    }

    void Awake()
    {
        languageName = transform.Find("Text").GetComponent<UILabel>();
    }

    void OnClick()
    {
        scrollView.OnClick_Item(WrapIndex, realData);
    }
}
