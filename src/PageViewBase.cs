/*
 * Shows a list one page at a time using a fixed pool of item objects. Init wires the four page
 * buttons, stores the data list, creates itemMaxNumPerPage items under the grid and shows page 1.
 * Every page change goes through MovePage. It hides the whole pool, recomputes the page count from
 * the data, clamps the page and fills only the slots that have data, then refreshes the buttons
 * and label. After the data list changes, UpdateCurPage must be called to redraw the view;
 * RemoveItem does this itself.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

///<summary>
///この基底クラスを継承し１ページごとの並びのリストを実装してください
///</summary>
public abstract class PageViewBase : MonoBehaviour
{
	[SerializeField]
	private UIButton btnFirstPage;
	[SerializeField]
	private UIButton btnLastPage;
	[SerializeField]
	private UIButton btnPrevPage;
	[SerializeField]
	private UIButton btnNextPage;
	[SerializeField]
	private UILabel lbPageInfo;
	[SerializeField]
	private UIGrid grid;
	/// <summary>
	/// Used both as the page size and as the number of pooled items, so it must be positive.
	/// </summary>
	[SerializeField]
	private int itemMaxNumPerPage;
	//継承先のアイテムのデータを使うためにprotected
	protected List<PageViewItemBase.DataBase> itemDataList;
	protected List<PageViewItemBase> itemList;
	//カレントのページ
	private int curPage;
	//ページは総数
	private int totalPage;
	
	
	///<summary>
	///初期化
	///</summary>
	public void Init(string _itemPrefabPath, List<PageViewItemBase.DataBase> _itemDataList) {
		//初期設定が正常に動くかチェック
		CheckField();
		// The buttons are wired before the data and items exist. CreateItems must run before
		// OnClick_FirstPage because MovePage iterates itemList.
		InitPageButtons();
		//リストのデータを格納する
		itemDataList = _itemDataList;
		//Item生成
		CreateItems(_itemPrefabPath);
		//1ページ目にリストをリセットする
		OnClick_FirstPage();
	}


	///<summary>
	///指定のインデックスのアイテムデータを削除
	///</summary>
	public void RemoveItem(int _dataIndex) {
		// Redrawing the current page also handles a last page that has become empty, because
		// MovePage clamps curPage to the new totalPage.
		itemDataList.RemoveAt(_dataIndex);
		UpdateCurPage();
	}


	
	///<summary>
	///アイテムデータが増減した後に利用
	///</summary>
	public void UpdateCurPage() {
		//現在のページを更新する
		MovePage(curPage);
	}
	

	///<summary>
	///PageButton例外処理
	///</summary>
	protected virtual void CheckField() {
		// Problems are only logged; Init carries on after any of them.
		if(null == btnFirstPage) {
			Debug.LogError("btnFirstPage is null");
		}
		if(null == btnLastPage) {
			Debug.LogError("btnLastPage is null");
		}
		if(null == btnPrevPage) {
			Debug.LogError("btnPrevPage is null");
		}
		if(null == btnNextPage) {
			Debug.LogError("btnNextPage is null");
		}
		if(null == lbPageInfo) {
			Debug.LogError("lbPageInfo is null");
		}
		if(null == grid) {
			Debug.LogError("grid is null");
		}
		if(0 == itemMaxNumPerPage) {
			Debug.LogError("itemMaxNumPerPage is 0");
		}
	}


	
	///<summary>
	///ページボタンとページ表示の更新
	///</summary>
	protected virtual void UpdatePageButtons() {
		// Example: curPage 1 of 3 disables First and Prev and enables Next and Last. A single page
		// disables all four.
		btnFirstPage.isEnabled = (1 < curPage && 1 < totalPage);
		btnPrevPage.isEnabled = 1 < curPage;
		btnNextPage.isEnabled = curPage < totalPage;
		btnLastPage.isEnabled = (1 < totalPage && curPage != totalPage);
		// The label reads like "2 / 5".
		lbPageInfo.text = curPage + " / " + totalPage;
	}


	
	///<summary>
	///最初のページへ
	///</summary>
	protected void OnClick_FirstPage() {
		MovePage(1);
	}

	
	
	///<summary>
	///Item生成
	///</summary>
	private void CreateItems(string _itemPrefabPath) {
		//ページに表示するのに必要な数を生成
		itemList = new List<PageViewItemBase>();

		// The prefab is loaded once and added under the grid, so grid.Reposition can lay out the
		// whole pool.
		GameObject pageViewItemPrefab = ResourceAssetService.Load<GameObject>(_itemPrefabPath);

		for(int i=0, max=itemMaxNumPerPage; i<max; i++) {
			if(i == itemMaxNumPerPage) {
				break;
			}
			
			//生成ボタン数
			PageViewItemBase itemBase = NGUITools.AddChild(grid.gameObject, pageViewItemPrefab).GetComponent<PageViewItemBase>();
			//itemの番号を保持
			itemBase.name = string.Format("F_{0:00}", i+1);
			//リストに格納
			itemList.Add(itemBase);
		}
		//gridのポジションを整形
		grid.Reposition();
	}


	
	///<summary>
	///ボタン初期化
	///</summary>
	private void InitPageButtons() {
		// Set replaces the existing handlers rather than adding to them.
		EventDelegate.Set(btnFirstPage.onClick, new EventDelegate.Callback(this.OnClick_FirstPage));
		EventDelegate.Set(btnLastPage.onClick, new EventDelegate.Callback(this.OnClick_LastPage));
		EventDelegate.Set(btnPrevPage.onClick, new EventDelegate.Callback(this.OnClick_PrevPage));
		EventDelegate.Set(btnNextPage.onClick, new EventDelegate.Callback(this.OnClick_NextPage));
	}


	
	///<summary>
	///指定のページへ移動し表示を更新する
	///</summary>
	private void MovePage(int _page) {
		//アイテム全て非アクティブ化
		for(int i=0,max=itemList.Count; i<max; i++) {
			// Hiding every slot first keeps the unused slots on a partial last page hidden.
			itemList[i].gameObject.SetActive(false);
		}

		//総Page数
		totalPage = Mathf.Max(1, Mathf.CeilToInt(itemDataList.Count / (float)itemMaxNumPerPage));

		//カレントページにページ数を代入
		curPage = _page;
		//総ページ数を超えた場合、カレントページに総数を入れる
		if(totalPage < curPage) {
			// Only the upper bound is clamped. Example: 7 items at 3 per page gives totalPage 3,
			// and page 3 shows data index 6 in slot 0. An empty list still counts as page 1.
			curPage = totalPage;
		}
		
		
		
		//参照開始位置
		int beginIndex = (curPage - 1) * itemMaxNumPerPage;
		//保持しているアイテムの参照／「データ数」か「アイテムの最大表示数+開始位置」の小さい方まで
		for(int i=beginIndex, max=Mathf.Min(beginIndex + itemMaxNumPerPage, itemDataList.Count); i<max; i++) {
			//ページ内のアイテムの番号
			int index = i - beginIndex;
			//リストを表示
			itemList[index].gameObject.SetActive(true);
			//ページのアイテムにデータを渡す
			itemList[index].SetData(itemDataList[i]);
		}

		//ページボタンの更新
		UpdatePageButtons();
	}
	

	
	///<summary>
	///最後のページへ
	///</summary>
	private void OnClick_LastPage() {
		MovePage(totalPage);
	}
	

	
	///<summary>
	///前ページへ
	///</summary>
	private void OnClick_PrevPage() {
		// Staying at page 1 or above relies on UpdatePageButtons disabling Prev on page 1.
		int page = curPage - 1;
		MovePage(page);
	}
	

			
	///<summary>
	///次ページへ
	///</summary>
	private void OnClick_NextPage() {
		// Going past the last page is clamped by MovePage.
		int page = curPage + 1;
		MovePage(page);
	}
}
