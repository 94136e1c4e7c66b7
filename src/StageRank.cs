/*
 * Builds the scrolling ranking shown during the stage fireworks. Init converts each server entry
 * to a user, using the local player object or a friend record where one matches. It then creates
 * at most five item views, which UIWrapContent reuses while scrolling. OnUpdateListItem fills a
 * reused view from itemDataList as it wraps.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 花火演出中に表示されるランキング　
/// </summary>
public class StageRank : MonoBehaviour
{
  private List<DUser> itemDataList;
  private Dictionary<int, ItemStageRank> items;
  private readonly int ITEM_MAX_NUM = 5;

  //------------------------------------------------------------
  // ▼Init
  //------------------------------------------------------------
  public void Init(List<object> _ranks, Dictionary<string, object> _me)
  {
    G.ME.UpdateRank(_me);

    // An empty list returns after updating G.ME, leaving itemDataList and items null.
    if (0 == _ranks.Count)
    {
      return;
    }

    itemDataList = new List<DUser>();

    // Every entry is kept here; there is no guest filter or cap as in AdvStageRank.
    for (var i = 0; i < _ranks.Count; ++i)
    {
      //DUser が DUserFriend を継承する形に変更になった対応
      var _d = new DUserFriend(string.Empty);

      //ランキングに渡ってきた
      _d.UpdateByJson(_ranks[i] as Dictionary<string, object>);

      //自分の場合はローカルの情報を優先
      if (_d.uid == G.ME.uid)
      {
        // G.ME itself goes into the list, so the row shows the local object with the new rank.
        G.ME.UpdateRank(_ranks[i] as Dictionary<string, object>);
        itemDataList.Add(G.ME);
        continue;
      }

      DUserFriend _f = G.FRIENDS.GetUser(_d.uid, true);
      if (null != _f)
      {
        _f.UpdateRank(_ranks[i] as Dictionary<string, object>);
        itemDataList.Add(_f);
      }
      else
      {
        //ランキングのプレイヤーがローカルにいない場合はそのまま使う
        itemDataList.Add(_d);
      }
    }

    items = new Dictionary<int, ItemStageRank>();
    var container = transform.Find("ScrollView/Container").gameObject;
    var resource = ResourceAssetService.Load<GameObject>("Scene/PanelItems/ItemStageRank");

    for (int i = 0; i < itemDataList.Count; ++i)
    {
      // Only five views are made; longer lists are shown by recycling them.
      if (ITEM_MAX_NUM == i)
      {
        break;
      }

      var item = NGUITools.AddChild(container, resource).GetComponent<ItemStageRank>();
      item.Init(i);

      items.Add(i, item);
    }

    //--------------------------------------------
    // 表示リストの調整
    // 少ない数でも無限スクロール的な見た目にするため、
    //--------------------------------------------
    var uiWrapContent = container.GetComponent<UIWrapContent>();
    // Data indices run from minIndex up to 0. Example: 4 users give minIndex -3, so indices -3..0
    // map through Mathf.Abs to entries 3..0.
    uiWrapContent.minIndex = -1 * (0 < itemDataList.Count - 1 ? itemDataList.Count - 1 : 1);
    uiWrapContent.maxIndex = 0;
    uiWrapContent.onInitializeItem = OnUpdateListItem;
    uiWrapContent.SortAlphabetically();

    //--------------------------------------------
    // リストスクロナーの機能調整
    // リストを全て表示しきれている場合はスクロールできないようにする
    //--------------------------------------------
    var totalH = items.Count * uiWrapContent.itemSize;
    var clipH = uiWrapContent.transform.parent.GetComponent<UIPanel>().finalClipRegion.w;
    // Example: 3 views of size 100 give 300. With a clip height of 400 the list fits, and dragging
    // is turned off.
    if (totalH <= clipH)
    {
      uiWrapContent.transform.parent.GetComponent<UIScrollView>().disableDragIfFits = true;
    }
  }

  //------------------------------------------------------------
  // ▼OnUpdateListItem
  //------------------------------------------------------------
  private void OnUpdateListItem(GameObject _item, int _realIndex, int _dataIndex)
  {
    // The data index is zero or negative, so Mathf.Abs turns -2 into itemDataList[2]. items is
    // keyed by the index each view got in Init.
    items[_realIndex].SetData(itemDataList[Mathf.Abs(_dataIndex)]);
  }
}
