/*
 * Shows a long list with a small pool of recycled item objects under an NGUI UIWrapContent. The
 * pool holds the number of items that fit in the clip area plus four, and OnUpdateListItem binds
 * data to a slot by index as the wrap content recycles. Init stores the settings and starts
 * Init_Coroutine, which waits for the wrap content's first setup, creates items, hooks
 * UICenterOnChild, applies any requested centering or sorting, and starts the per-frame scale and
 * offset effects. Programmatic repositioning always calls ResetPosition to return to the original
 * origin, then Move to step along the scroll axis. ignoreSetData is raised meanwhile so slots only
 * store data, and UpdateAllItem rebinds them afterwards. Items are matched to data by dataID, so
 * IDs are expected to be unique within the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomWrapContent : UIWrapContent
{
	public override void WrapContent()
	{
		base.WrapContent();
		// Runs after the base pass, so the scroll view ends each wrap restricted to the panel,
		// whatever the base pass set.
		mScroll.restrictWithinPanel = true;
	}
}

public abstract class ScrollViewBase : MonoBehaviour
{
	[SerializeField]
	private UIWrapContent wrapContent;
	[SerializeField]
	private UIScrollView scrollView;
	/// <summary>
	/// Consumed only by ActItemScale: the distance band, eased peak and base multiplier of the item
	/// scale.
	/// </summary>
	[SerializeField]
	private float distLimit = 1f;
	[SerializeField]
	private float scaleMax = 1f;
	[SerializeField]
	private float scaleFactor = 1f;
	/// <summary>
	/// Enables ActItemDistance, which reads centerMark and maxDistanceMark.
	/// </summary>
	[SerializeField]
	private bool itemDistanceAct;
	[SerializeField]
	private Transform maxDistanceMark;
	[SerializeField]
	private Transform centerMark;

	
	/// <summary>
	/// List order defines each item's virtual position; dataID is the lookup key used everywhere
	/// else.
	/// </summary>
	protected List<ScrollViewItemBase.DataBase> itemDataList;
	//アイテムリスト
	protected List<ScrollViewItemBase> itemList;
	//アイテムが中央に来た時の処理
	protected System.Action<ScrollViewItemBase> onFocusItem = (ScrollViewItemBase ScrollViewItemBase) => {};
	//アイテム生成前に行う処理
	protected System.Action onBeforeCreatingItems = () => {};

	//「データの変更」用
	private bool ignoreSetData;
	//アイテムの大きさを変化を有効化
	private bool itemScaleAct;
	//スクロールビューの初期位置
	private Vector3 originScrollViewLocalPos = Vector3.zero;
	//アイテムの移動が終わったらセンターにくるアイテムの指定
	private int dataIndexForCenterOn = -1;
	//カレントのセンターのアイテムのindex
	private int curCenterDataIndex = -1;
	//ソートするアイテムのID
	private int dataIdForSort = -1;
	//プレハブのパスを入力
	private string itemPrefabPath = string.Empty;
	//アイテムを中央に集める
	private UICenterOnChild centerOnChild;

		
	/// <summary>
	/// Lets SortToShowPerfectly pick one of the four edge-alignment calculations.
	/// </summary>
	private delegate float GetAmountForSortToClipArea(Vector3 _targetLocalPos);

	
	///<summary>
	///初期化
	///</summary>
	public void Init(string _itemPrefabPath, List<ScrollViewItemBase.DataBase> _itemDataList) {
		//_dataIndexForCenterOn に -1 を入力すると中央にアイテムが寄らない仕様
		Init(_itemPrefabPath, _itemDataList, -1, false);
	}
	
	
	///<summary>
	///初期化
	///</summary>
	public void Init(string _itemPrefabPath, List<ScrollViewItemBase.DataBase> _itemDataList, int _dataIndexForCenterOn, bool _itemScaleAct) {
		// With an empty list nothing is stored or created, and the coroutine is not started.
		if(_itemDataList.Count == 0) {
			return;
		}

		// ResetPosition later moves the scroll view back to this position.
		originScrollViewLocalPos = scrollView.transform.localPosition;

		itemPrefabPath = _itemPrefabPath;
		itemDataList = _itemDataList;
		dataIndexForCenterOn = _dataIndexForCenterOn;
		itemScaleAct = _itemScaleAct;

		//クラス外のコルーチンで実行した場合、指定した処理が終わらない場合がある。
		new Task(this.Init_Coroutine());
	}
	
	
	///<summary>
	///Itemの位置揃えをした後、アイテムを中央に持ってくる
	///</summary>
	public void InitWithSortToShowTarget(string _itemPrefabPath, List<ScrollViewItemBase.DataBase> _itemDataList, int _targetDataID) {
		// Read once by Init_Coroutine and reset to -1, which means "no sort requested".
		dataIdForSort = _targetDataID;
		Init(_itemPrefabPath, _itemDataList);
	}
	

	///<summary>
	///指定のデータのIDを削除
	///</summary>
	public void RemoveData(int _dataID) {
		int dataIndex = itemDataList.FindIndex(
			delegate(ScrollViewItemBase.DataBase e) {
				return e.dataID == _dataID;
			}
		);
		// An unknown ID makes FindIndex return -1, and RemoveAt then throws.
		itemDataList.RemoveAt(dataIndex);
		SetDataList(itemDataList);
	}


	///<summary>
	///アイテムデータを書き換える
	///</summary>
	public void SetDataList(List<ScrollViewItemBase.DataBase> _itemDataList) {
		SetDataList(_itemDataList, false);
	}

	
	///<summary>
	///アイテムデータを書き換える
	///</summary>
	public void SetDataList(List<ScrollViewItemBase.DataBase> _itemDataList, bool _resetPos) {
		itemDataList = _itemDataList;
		// While this is set, slots refilled by repositioning only store data; UpdateAllItem at the
		// end does the full SetData.
		ignoreSetData = true;
		CreateItems();
		//移動前の最新位置
		Vector3 tmp = scrollView.transform.localPosition;
		// Snaps back to the origin so the pool layout matches data indices before the old scroll
		// offset is replayed.
		ResetPosition();
		if(_resetPos) {
			scrollView.DisableSpring();
		} else {
			// Replays the previous offset. If the whole list now fits, it returns to the origin.
			// If the list shrank and its last item lies past the leading edge, it pulls that item
			// back to the trailing edge.
			Move(tmp);
			//すべてのアイテムが指定の位置内だったら
			if(IsAllItemInClipArea()) {
				ResetPosition();
			} else {
				if(IsLastItemOutsideMin()) {
					AttachToMax();
				}
			}
		}
		ignoreSetData = false;
		UpdateAllItem();
	}

	
	///<summary>
	///指定のデータのIDのアイテムをセンターに持ってくる
	///</summary>
	public void CenterOn(int _dataID) {
		// Only pooled items are searched, so an item not currently bound to a slot is ignored.
		// centerOnChild must already be set, which Init_Coroutine does only when the wrap content
		// has UICenterOnChild.
		int itemIndex = itemList.FindIndex(
			delegate(ScrollViewItemBase e) {
				return e.GetDataID() == _dataID;
			}
		);
		if(itemIndex == -1) {
			return;
		}
		centerOnChild.CenterOn(itemList[itemIndex].transform);
	}
	
	
	///<summary>
	///指定のデータのIDのアイテムをセンターに直接移動させる
	///</summary>
	public void CenterOnDirectly(int _dataID) {
		ignoreSetData = true;
		ResetPosition();
		// Example for a horizontal list with itemSize 100: data index 5 gives x 500, and a clip
		// centre at x 150 gives a move of -350. Move applies it as -100, -100, -100, -50; CenterOn
		// then snaps the item and fires onCenter.
		Vector3 targetLocalPos = GetItemVirtualLocalPos(_dataID);
		float amount = GetAmountForSortOnCenter(targetLocalPos);
		Move(amount);
		ignoreSetData = false;
		UpdateAllItem();
		CenterOn(_dataID);
	}

	
	///<summary>
	///現在センターのデータのIDより前のアイテムをセンターに持ってくる
	///</summary>
	public void CenterOnPrev() {
		int prevIndex = curCenterDataIndex - 1;
		// curCenterDataIndex stays -1 until onCenter first fires, so Prev does nothing then and
		// Next centres data index 0.
		if(prevIndex < 0) {
			return;
		}
		int dataID = itemDataList[prevIndex].dataID;
		CenterOnDirectly(dataID);
	}
	

	///<summary>
	///現在センターのデータのIDより次のアイテムをセンターに持ってくる	
	///</summary>
	public void CenterOnNext() {
		int nextIndex = curCenterDataIndex + 1;
		if(itemDataList.Count - 1 < nextIndex) {
			return;
		}
		int dataID = itemDataList[nextIndex].dataID;
		CenterOnDirectly(dataID);
	}

	
	///<summary>
	///指定のデータのIDのアイテムを表示領域に格納した状態で揃える
	///</summary>
	public void SortToShowPerfectly(int _dataID) {
		// The target is aligned to the top or left edge when its ID is at or below the smallest
		// fully visible ID, and to the bottom or right edge otherwise. This works when dataIDs
		// increase in list order, and it needs at least one item fully visible.
		if(IsItemShownPerfectly(_dataID)) {
			return;
		}
		ignoreSetData = true;
		GetAmountForSortToClipArea getAmount;
		int firstItemDataOfShownPerfectly = GetFirstItemDataOfShownPerfectly().dataID;
		if(IsVertical()) {
			if(_dataID <= firstItemDataOfShownPerfectly) {
				getAmount = new GetAmountForSortToClipArea(this.GetAmountForSortToClipAreaTop);
			} else {
				getAmount = new GetAmountForSortToClipArea(this.GetAmountForSortToClipAreaBottom);
			}
		} else {
			if(_dataID <= firstItemDataOfShownPerfectly) {
				getAmount = new GetAmountForSortToClipArea(this.GetAmountForSortToClipAreaLeft);
			} else {
				getAmount = new GetAmountForSortToClipArea(this.GetAmountForSortToClipAreaRight);
			}
		}
		//基準位置に戻す
		ResetPosition();
		//_dataIDが表示領域に収まるように移動する
		Vector3 itemVirtualLocalPosBasedScrollViewItemMax = GetItemVirtualLocalPos(_dataID);
		// Example for left alignment: clip left -200, target x 350 and visual half size 50 give
		// -200 - 300 = -500.
		float amount = getAmount(itemVirtualLocalPosBasedScrollViewItemMax);
		//最終移動アマウント
		Move(amount);
		ignoreSetData = false;
		UpdateAllItem();
	}


	///<summary>
	///ソート後で使う
	///</summary>
	protected virtual int GetItemVisualSize() {
		// Subclasses can give a visual size different from the spacing. It is used for visibility
		// tests and edge alignment, while GetItemSize drives layout and stepping.
		return GetItemSize();
	}


	///<summary>
	///すべてのアイテムが指定の位置に収まっているか判定
	///</summary>
	protected bool IsAllItemInClipArea(float _padding) {
		// Example: 8 items of 100 make 800, against a 600 clip, so it returns false.
		float listSize = itemDataList.Count * GetItemSize();
		//アイテムの量が表示領域の範囲を超えていなければ
		return listSize <= GetClipAreaSize() + _padding;
	}


	///<summary>
	///アイテムの見た目の半サイズ分
	///</summary>
	private float GetItemVisualHalfSize() {
		return GetItemVisualSize() * 0.5f;
	}
	
	
	///<summary>
	///比較するアイテムの大きさ
	///</summary>
	private int GetItemSize() {
		return wrapContent.itemSize;
	}
	
	
	///<summary>
	///アイテムの半サイズ分
	///</summary>
	private float GetItemHalfSize() {
		return GetItemSize() * 0.5f;
	}
	
	
	///<summary>
	///Item位置取得
	///</summary>
	private Vector3 GetItemLocalPosBasedWrapContent(Transform _item) {
		// Converts the item into wrap-content space, the same space the clip corners are converted
		// into.
		return wrapContent.transform.InverseTransformPoint(_item.position);
	}
	
	
	///<summary>
	///指定のデータのidと一致しているItemのindexを返す
	///</summary>
	private int GetItemIndex(int _dataID) {
		int itemIndex = itemList.FindIndex(
			delegate(ScrollViewItemBase e) {
				return e.data.dataID == _dataID;
			}
		);
		return itemIndex;
	}
	

	///<summary>
	///指定のIDのアイテムが表示領域に格納された状態のどうかを判定
	///</summary>
	private bool IsItemShownPerfectly(int _dataID) {
		int itemIndex = GetItemIndex(_dataID);
		if(itemIndex == -1) {
			return false;
		}
		bool isShown = false;
		//ベースのコンポーネントからの比較対象のアイテムの位置
		Vector3 itemLocalPos = GetItemLocalPosBasedWrapContent(itemList[itemIndex].transform);
		if(IsVertical()) {
			// Despite the names, these are the lower and upper y edges. The item counts as shown
			// when both lie between the clip bottom and the clip top.
			float itemTop = itemLocalPos.y - GetItemVisualHalfSize();
			float itemBottom = itemLocalPos.y + GetItemVisualHalfSize();
			bool isShownTop = GetClipAreaBottomBasedWrapContent() <= itemTop;
			bool isShownBottom = itemBottom <= GetClipAreaTopBasedWrapContent();
			if(isShownTop && isShownBottom) {
				isShown = true;
			}
		} else {
			float itemLeft = itemLocalPos.x - GetItemVisualHalfSize();
			float itemRight = itemLocalPos.x + GetItemVisualHalfSize();
			bool isShownLeft = GetClipAreaLeftBasedWrapContent() <= itemLeft;
			bool isShownRight = itemRight <= GetClipAreaRightBasedWrapContent();
			if(isShownLeft && isShownRight) {
				isShown = true;
			}
		}

		return isShown;
	}
	
	
	///<summary>
	///左端に揃えるための移動量
	///</summary>
	private float GetAmountForSortToClipAreaLeft(Vector3 _targetLocalPos) {
		return GetClipAreaLeftBasedWrapContent() - (_targetLocalPos.x - GetItemVisualHalfSize());
	}
	
	
	///<summary>
	///右端に揃えるための移動量
	///</summary>
	private float GetAmountForSortToClipAreaRight(Vector3 _targetLocalPos) {
		return GetClipAreaRightBasedWrapContent() - (_targetLocalPos.x + GetItemVisualHalfSize());
	}

	
	///<summary>
	///上端に揃えるための移動量
	///</summary>
	private float GetAmountForSortToClipAreaTop(Vector3 _targetLocalPos) {
		return GetClipAreaTopBasedWrapContent() - (_targetLocalPos.y + GetItemVisualHalfSize());
	}

	
	///<summary>
	///下端に揃えるための移動量
	///</summary>
	private float GetAmountForSortToClipAreaBottom(Vector3 _targetLocalPos) {
		return GetClipAreaBottomBasedWrapContent() - (_targetLocalPos.y - GetItemVisualHalfSize());
	}

	
	///<summary>
	///有効化時に演出のコルーチンを再開する
	///</summary>
	private void OnEnable() {
		// Deactivating the object stops its coroutines. They are started by name so they can be
		// stopped by name and restarted here without duplicates.
		if(itemScaleAct && itemList != null) {
			StopCoroutine("ActItemScale");
			StartCoroutine("ActItemScale");
		}


		
		if(itemDistanceAct && itemList != null) {
			StopCoroutine("ActItemDistance");
			StartCoroutine("ActItemDistance");
		}
	}
	
			
	///<summary>
	///指定のデータのIDと一致しているデータを返す
	///</summary>
	private ScrollViewItemBase.DataBase GetData(int _dataID) {
		int dataIndex = itemDataList.FindIndex(
			delegate(ScrollViewItemBase.DataBase e) {
				return e.dataID == _dataID;
			}
		);
		return itemDataList[dataIndex];
	}
	
	
	///<summary>
	///表示領域に格納されているアイテムのデータから最初のものを返す
	///</summary>
	private ScrollViewItemBase.DataBase GetFirstItemDataOfShownPerfectly() {
		// Collects the fully visible pooled items, sorts them by dataID in ascending order and
		// returns the smallest; an empty result throws at index 0.
		List<ScrollViewItemBase> shownPerfectlyItemList = itemList.FindAll(
			delegate(ScrollViewItemBase e) {
				return IsItemShownPerfectly(e.GetDataID());
			}
		);
		shownPerfectlyItemList.Sort(
			delegate(ScrollViewItemBase _a, ScrollViewItemBase _b) {
				return _a.GetDataID() - _b.GetDataID();
			}
		);
		//リスト更新時にご注意
		return shownPerfectlyItemList[0].data;
	}
	
	
	///<summary>
	///大きさを変化させている
	///</summary>
	private IEnumerator ActItemScale() {
		while(true) {
			for(int i=0, max=itemList.Count; i<max; i++) {
				Transform tmp = itemList[i].GetScaleTarget();
				float dist = 0f;
				//縦リストの場合
				if(IsVertical()) {
					//中心からの距離
					dist = Mathf.Abs(tmp.transform.position.y);
				} else {
					//中心からの距離
					dist = Mathf.Abs(tmp.transform.position.x);
				}
				//制限値をくぐったら
				float newScale = 0;
				if(dist < distLimit) {
					// Inside distLimit the eased value is computed from distLimit - dist; outside
					// it the scale is plain scaleFactor.
					newScale = EasingUtil.QuadIn(distLimit - dist, 1, scaleMax, distLimit) * scaleFactor;
				} else {
					newScale = scaleFactor;
				}
				itemList[i].SetScale(newScale);
			}
			yield return null;
		}
	}
	
	
	///<summary>
	///中央からの距離に応じてアイテムの見た目をずらす
	///</summary>
	private IEnumerator ActItemDistance() {
		Vector3 _centerPos = centerMark.position;
		// Computed once when the coroutine starts, so later movement of the marks is not picked
		// up.
		float _maxItemDistanceInverse = 1 / System.Math.Abs(_centerPos.x - maxDistanceMark.position.x);
		float _moveRate = 0;

		while(true) {
			for(int i = 0, max=itemList.Count; i<max; i++) {
				// Only x is used. Example: an item 150 right of centre with a 300 limit gives rate
				// 0.5 and MoveVisualToRight(0.5); the rate is capped at 1.
				_moveRate = System.Math.Abs(itemList[i].transform.position.x - _centerPos.x) * _maxItemDistanceInverse;
				//移動割合は1（100%）にしておく
				if(1 < _moveRate) {
					_moveRate = 1;
				}
				if(itemList[i].transform.position.x < _centerPos.x) {
					//アイテムを左方向へ見た目をずらす
					itemList[i].MoveVisualToLeft(_moveRate);
				} else {
					//アイテムを右方向へ見た目をずらす
					itemList[i].MoveVisualToRight(_moveRate);
				}
			}
			yield return null;
		}
	}


	///<summary>
	///Initが終わった後に中央フォーカスの指定をする時に呼ぶ
	///</summary>
	private void CenterOn_Init() {
		if(dataIndexForCenterOn != -1) {
			// The stored value is passed on as a data ID and then cleared so it applies only once.
			CenterOnDirectly(dataIndexForCenterOn);
			dataIndexForCenterOn = -1;
		}
	}
	
	
	///<summary>
	///画面センターのローカルポジションを返す
	///</summary>
	private Vector3 GetCenterLocalPos() {
		Vector3 bottomLeft = GetClipAreaBottomLeftBaseWrapContent();
		Vector3 topRight = GetClipAreaTopRightBaseWrapContent();
		return Vector3.Lerp(bottomLeft, topRight, 0.5f);
	}
	
	
	///<summary>
	///base座標系の左下を返す
	///</summary>
	private Vector3 GetClipAreaBottomLeftBaseWrapContent() {
		// worldCorners run bottom-left, top-left, top-right, bottom-right. The panel must sit
		// directly on the wrap content's parent.
		Vector3 bottomLeftCorner = wrapContent.transform.parent.GetComponent<UIPanel>().worldCorners[0];
		return wrapContent.transform.InverseTransformPoint(bottomLeftCorner);
	}
	

	///<summary>
	///base座標系の右上を返す
	///</summary>
	private Vector3 GetClipAreaTopRightBaseWrapContent() {
		Vector3 topRightCorner = wrapContent.transform.parent.GetComponent<UIPanel>().worldCorners[2];
		return wrapContent.transform.InverseTransformPoint(topRightCorner);
	}

	
	///<summary>
	///base座標系の左を返す
	///</summary>
	private float GetClipAreaLeftBasedWrapContent() {
		return GetClipAreaBottomLeftBaseWrapContent().x;
	}
	

	///<summary>
	///base座標系の右を返す
	///</summary>
	private float GetClipAreaRightBasedWrapContent() {
		return GetClipAreaTopRightBaseWrapContent().x;
	}
	
	
	///<summary>
	///base座標系の上を返す
	///</summary>
	private float GetClipAreaTopBasedWrapContent() {
		return GetClipAreaTopRightBaseWrapContent().y;
	}
	
	
	///<summary>
	///base座標系の下を返す
	///</summary>
	private float GetClipAreaBottomBasedWrapContent() {
		return GetClipAreaBottomLeftBaseWrapContent().y;
	}


	///<summary>
	///アイテムをセンターに来させるための移動量
	///</summary>
	private float GetAmountForSortOnCenter(Vector3 _targetLocalPos) {
		Vector3 centerLocalPos = GetCenterLocalPos();
		float dist = 0f;
		if(IsVertical()) {
			dist = centerLocalPos.y - _targetLocalPos.y;
		} else {
			dist = centerLocalPos.x - _targetLocalPos.x;
		}
		return dist;
	}


	///<summary>
	///インナーアイテムの更新
	///</summary>
	private void UpdateAllItem() {
		for(int i=0, max=itemList.Count; i<max; i++) {
			// Each slot is rebound by looking up its own dataID. A slot whose ID is no longer in
			// the list gets index -1 and throws.
			int dataIndex = itemList[i].GetDataID();
			int modifyIndex = itemDataList.FindIndex(
				delegate(ScrollViewItemBase.DataBase e) {
					return e.dataID == dataIndex;
				}
			);
			itemList[i].SetData(itemDataList[modifyIndex]);
		}
	}

	
	///<summary>
	///最後のアイテムがクリッピングエリアの外に出たかどうか判定
	///</summary>
	private bool IsLastItemOutsideMin() {
		int lastDataID = itemDataList[itemDataList.Count - 1].dataID;
		int index = itemList.FindIndex(
			delegate(ScrollViewItemBase e) {
				return e.GetDataID() == lastDataID;
			}
		);
		// If the last data item is not in the pool, it cannot be tested, and false is returned.
		if(index == -1) {
			return false;
		}

		Vector3 itemLocalPos = itemList[index].transform.localPosition;
		Vector3 corner = wrapContent.transform.parent.GetComponent<UIPanel>().worldCorners[1];
		Vector3 wrapContentBaseClipAreaTopLeft = wrapContent.transform.InverseTransformPoint(corner);
		if(IsVertical()) {
			// True once the last item's upper edge reaches the clip top, or, in a horizontal list,
			// once its left edge reaches the clip left. Item local positions already share
			// wrap-content space.
			float listBottom = itemLocalPos.y + GetItemHalfSize();
			return wrapContentBaseClipAreaTopLeft.y <= listBottom;
		}
		float listLeft = itemLocalPos.x - GetItemHalfSize();
		return listLeft <= wrapContentBaseClipAreaTopLeft.x;
	}	
	

	///<summary>
	///最後のアイテムをクリッピングエリアに持ってくる
	///</summary>
	private void AttachToMax() {
		int lastDataID = itemDataList[itemDataList.Count - 1].dataID;
		int itemIndex = itemList.FindIndex(
			delegate(ScrollViewItemBase e) {
				return e.GetDataID() == lastDataID;
			}
		);
		if(itemIndex == -1) {
			return;
		}

		Vector3 corner = wrapContent.transform.parent.GetComponent<UIPanel>().worldCorners[3];
		Vector3 wrapContentBaseClipAreaBottomRight = wrapContent.transform.InverseTransformPoint(corner);
		if(IsVertical()) {
			float listBottom = wrapContentBaseClipAreaBottomRight.y + GetItemHalfSize();
			float attachAmount = listBottom - itemList[itemIndex].transform.localPosition.y;
			Move(attachAmount);
		} else {
			// Places the last item's centre half an item inside the trailing edge. Example: clip
			// right 300 and size 100 give target 250, so an item at 120 moves 130.
			float listLeft = wrapContentBaseClipAreaBottomRight.x - GetItemHalfSize();
			float attachAmount = listLeft - itemList[itemIndex].transform.localPosition.x;
			Move(attachAmount);
		}
	}
	
	
	///<summary>
	///基準地点を再設定する
	///</summary>
	private void ResetPosition() {
		scrollView.DisableSpring();

		//移動量
		Vector3 relative = originScrollViewLocalPos - scrollView.transform.localPosition;
		// Undoes all scrolling since Init captured the origin.
		scrollView.MoveRelative(relative);
		for(int i=0, max=wrapContent.transform.childCount; i<max; i++) {
			Transform child = wrapContent.transform.GetChild(i);
			//縦ずらし
			if(IsVertical()) {
				// Children are laid out by sibling order, one item size apart: downward in a
				// vertical list, rightward in a horizontal one.
				child.localPosition = new Vector3(0, -1 * i * GetItemSize(), 0);
			} else {
				child.localPosition = new Vector3(i * GetItemSize(), 0, 0);
			}			

			child.gameObject.SetActive(true);
		}
		// Lets the wrap content rebind every slot for the new layout through OnUpdateListItem.
		wrapContent.SortBasedOnScrollMovement();
	}
	
	
	///<summary>
	///現在所から指定の移動量だけ移動する
	///</summary>
	private void Move(float _amount) {
		// Steps are at most one item size. Example: 250 with size 100 moves 100, 100, 50. The last
		// step takes the exact remainder so the loop ends at 0, and a zero amount skips the loop.
		float setAmount = _amount / Mathf.Abs(_amount) * GetItemSize();
		while(_amount != 0) {
			if(Mathf.Abs(_amount) < Mathf.Abs(setAmount)) {
				setAmount = _amount;
			}
			if(IsVertical()) {
				scrollView.MoveRelative( new Vector3(0f, setAmount, 0) );
			} else {
				scrollView.MoveRelative( new Vector3(setAmount, 0f, 0) );
			}
			_amount -= setAmount;
		}
	}


	///<summary>
	///位置の指定が座標による移動
	///</summary>
	private void Move(Vector3 _targetPos) {
		float amount = 0;
		if(IsVertical()) {
			amount = _targetPos.y - scrollView.transform.localPosition.y;
		} else {
			amount = _targetPos.x - scrollView.transform.localPosition.x;
		}
		Move(amount);
	}


	#region Click
	///<summary>
	///アイテムが押された時の処理
	///</summary>
	public virtual void OnClick_Item(int _itemRealIndex, ScrollViewItemBase.DataBase _data) {
	}
	#endregion Click

	
	///<summary>
	///初期化に時間がかかる場合があるのでコルーチンで処理させる
	///</summary>
	private IEnumerator Init_Coroutine() {
		//wrapContentの初期化終了までループしておく
		while(true) {
			// Polls once per frame until the wrap content has done its first-time setup.
			if(wrapContent.mFirstTime == false) {
				break;
			}
			yield return null;
		}

		//アイテム生成前の処理
		onBeforeCreatingItems();
		//アイテムを生成
		CreateItems();
		//リストの配置を指定
		centerOnChild = wrapContent.GetComponent<UICenterOnChild>();
		if(null != centerOnChild) {
			//アイテムがUIScrollViewの中央に来たら
			centerOnChild.onCenter = delegate(GameObject _centeredObject){
				ScrollViewItemBase _centerItem = _centeredObject.GetComponent<ScrollViewItemBase>();
				// Records the centred item's data index for CenterOnPrev and CenterOnNext before
				// notifying subclasses.
				curCenterDataIndex = itemDataList.FindIndex(
					delegate(ScrollViewItemBase.DataBase e) {
						return e.dataID == _centerItem.GetDataID();
					}
				);
				onFocusItem(_centerItem);
			};
		}
		//CenterOn
		if(dataIndexForCenterOn != -1) {
			CenterOn_Init();
		}

		//SortToShowPerfectly
		if(dataIdForSort != -1) {
			SortToShowPerfectly(dataIdForSort);
			// Cleared so that later calls do not re-apply the initial sort.
			dataIdForSort = -1;
		}

		//itemのスケール設定
		if(itemScaleAct) {
			StartCoroutine("ActItemScale");
		}
		
		if(itemDistanceAct) {
			StartCoroutine("ActItemDistance");
		}
	}


	///<summary>
	///指定のデータのIDに一致するアイテムの仮想位置（リスト上の）を返す
	///</summary>
	private Vector3 GetItemVirtualLocalPos(int _dataID) {
		int dataIndex = itemDataList.FindIndex(
			delegate(ScrollViewItemBase.DataBase e) {
				return e.dataID == _dataID;
			}
		);
		Vector3 ret = Vector3.zero;
		// Valid only right after ResetPosition, when slot 0 marks where data index 0 starts; each
		// later index lies one item size further along.
		Vector3 itemMaxLocalPos = itemList[0].transform.localPosition;
		//先頭のアイテムの位置からデータの順番分ずらす
		if(IsVertical()) {
			ret = itemMaxLocalPos - new Vector3(0, GetItemSize() * dataIndex, 0);
		} else {
			ret = itemMaxLocalPos + new Vector3(GetItemSize() * dataIndex, 0, 0);
		}
		return ret;
	}
	
	
	///<summary>
	///Item生成
	///</summary>
	private void CreateItems() {
		if(itemList == null) {
			itemList = new List<ScrollViewItemBase>();
		}
		//アイテム数調整
		if(itemDataList.Count < itemList.Count) {
			//多い場合
			for(int i=0, max=itemList.Count - itemDataList.Count; i<max; i++) {
				//削除データに使う
				int lastIndex = itemList.Count - 1;
				// DestroyImmediate takes the object out at once, so the child count seen by the
				// wrap content and ResetPosition is already reduced.
				DestroyImmediate(itemList[lastIndex].gameObject);
				itemList.RemoveAt(lastIndex);
			}
		} else {
			GameObject itemPrefab = ResourceAssetService.Load<GameObject>(itemPrefabPath);
			int maxItemNum = GetMaxItemNum();
			
			//生成させる数
			for(int i=0, max=itemDataList.Count - itemList.Count; i<max; i++) {
				//並びきれるアイテムの数に生成限度がある
				if(maxItemNum <= i) {
					break;
				}

				ScrollViewItemBase itemBase = NGUITools.AddChild(wrapContent.gameObject, itemPrefab).GetComponent<ScrollViewItemBase>();
				//アイテム名
				itemBase.name = string.Format("{0:00}", itemList.Count);
				itemBase.Init(itemList.Count, this);
				itemList.Add(itemBase);
			}
		}
		//アイテムの数が判明した後で行う
		InitWrapContent();
	}


	///<summary>
	///WrapContentの初期化
	///</summary>
	private void InitWrapContent() {
		//縦の場合
		if(IsVertical()) {
			// Vertical lists use negative indices. Example: 5 items give -4 to 0, and a single
			// item still gets -1 so the range is not empty.
			wrapContent.minIndex = -1 * (0 < itemDataList.Count - 1 ? itemDataList.Count - 1 : 1);
			wrapContent.maxIndex = 0;
		} else {
			wrapContent.minIndex = 0;
			wrapContent.maxIndex = itemDataList.Count - 1;
		}
		
		//アイテム更新時のコールバックを登録
		wrapContent.onInitializeItem = this.OnUpdateListItem;
		//リストの並び変え
		wrapContent.SortAlphabetically();
		
		//アイテムの数が、表示領域より少なかったら
		if(IsAllItemInClipArea()) {
			//収まっている場合はドラッグを無効にする
			scrollView.disableDragIfFits = true;
		}
	}
	
	
	///<summary>
	///縦リストの判定
	///</summary>
	private bool IsVertical() {
		return UIScrollView.Movement.Vertical == scrollView.movement;
	}
	
	
	///<summary>
	///すべてのアイテムが指定の位置に収まっているか判定
	///</summary>
	private bool IsAllItemInClipArea() {
		return IsAllItemInClipArea(0);
	}
	
	
	///<summary>
	///リストの表示領域の大きさを返す
	///</summary>
	private float GetClipAreaSize() {
		float clipAreaSize = 0f;
		//リストの大きさ
		if(IsVertical()) {
			// finalClipRegion w is the height and z is the width.
			clipAreaSize = wrapContent.GetComponentInParent<UIPanel>().finalClipRegion.w;
		} else {
			clipAreaSize = wrapContent.GetComponentInParent<UIPanel>().finalClipRegion.z;
		}

		return clipAreaSize;
	}
	
	
	///<summary>
	///limitを超えないようにアイテムの最大の生成数を返す（演出用に加算）
	///</summary>
	private int GetMaxItemNum() {
		int maxItemNum = (int)(GetClipAreaSize() / GetItemSize());
		//表示範囲外の分を加算
		maxItemNum += 4;
		return maxItemNum;
	}
	
	
	///<summary>
	///WrapContentのアイテム更新時に呼ばれる
	///</summary>
	private void OnUpdateListItem(GameObject _item, int _realIndex, int _dataIndex) {
		// Abs undoes the negative vertical indices. Slots whose index lies beyond the data are
		// left as they are.
		int index = Mathf.Abs(_dataIndex);
		//何も格納されていないデータの場合
		if(itemDataList.Count <= index) {
			return;
		}
		if(ignoreSetData) {
			// During repositioning only the data reference is stored; normal scrolling goes
			// through the virtual SetData.
			itemList[_realIndex].SetBaseData(itemDataList[index]);
		} else {
			itemList[_realIndex].SetData(itemDataList[index]);
		}
	}
}
