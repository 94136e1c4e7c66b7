using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

///<summary>
///ScrollView内のデータ
///</summary>
public abstract class ScrollViewItemBase : MonoBehaviour
{
	///<summary>
	///保存する子供のオブジェクト
	///</summary>
	private List<Transform> children = new List<Transform>();
	///<summary>
	///保存する子供の位置を元に戻すための位置
	///</summary>
	private List<Vector3> childrenOriginLocalPos = new List<Vector3>();

	///<summary>
	///連動してほしい子供が見た目上ずれる量の上限
	///</summary>
	[SerializeField]
	private Transform moveLimitMark;
	//moveLimitの値を入れる
	private float moveLimit = 0;
	//現在見た目上ずらしている量
	private float curMoveX = 0;

	///<summary>
	///処理対象のデータを保持
	///</summary>
	public ScrollViewItemBase.DataBase data;
	
	///<summary>
	///スクロールビューのベースクラスを保持
	///</summary>
	protected ScrollViewBase scrollView;

	
	#region プロパティ
	///<summary>
	///リストのインデックス
	///</summary>
	public int WrapIndex {
		get;
		set;
	}
	#endregion プロパティ


	///<summary>
	///データセット時に呼ばれる
	///</summary>
	public virtual void SetData(DataBase _data) {
		this.data = _data;
	}
	
	
	///<summary>
	///対象のアイテムのスケールを入力
	///</summary>
	public virtual void SetScale(float _scaleFactor) {
		var target = GetScaleTarget();
		target.transform.localScale = Vector3.one * _scaleFactor;
	}

		
	///<summary>
	///アイテムの見た目上のサイズ変更する目標値を返す
	///</summary>
	public virtual Transform GetScaleTarget() {
		return transform;
	}
		
	
	///<summary>
	///アイテムの調整
	///</summary>
	public void SetBaseData(DataBase _data) {
		this.data = _data;
	}

	///<summary>
	///初期化
	///</summary>
	public void Init(int _wrapIndex, ScrollViewBase _scrollView) {
		//リストの並び番号
		this.WrapIndex = _wrapIndex;
		//ScrollViewBaseの情報を保持
		this.scrollView = _scrollView;

		//ずらすための初期化
		if(null != moveLimitMark) {
			// Only the x distance to the mark is used, as the maximum visual shift to either side.
			moveLimit = Mathf.Abs(moveLimitMark.localPosition.x);
			//子供を保持
			Transform child = null;
			// Child positions are recorded once here; calling Init again would append duplicates.
			for(int i=0, max=transform.childCount; i<max; i++) {
				child = transform.GetChild(i);
				children.Add(child);
				childrenOriginLocalPos.Add(child.localPosition);
			}
		}
	}
	

	///<summary>
	///ScrollViewItemBaseの継承先が実装しているDataBaseのidを返す
	///</summary>
	public int GetDataID() {
		// Throws until SetData or SetBaseData has been called, because data is null.
		return data.dataID;
	}


	///<summary>
	///Itemを左方向に見た目を移動
	///</summary>
	public void MoveVisualToLeft(float _rate) {
		float amountX = -1 * moveLimit * _rate;
		MoveVisual(amountX);
	}
	
	
	///<summary>
	///Itemを右方向に見た目を移動
	///</summary>
	public void MoveVisualToRight(float _rate) {
		float amountX = moveLimit * _rate;
		MoveVisual(amountX);
	}
	
	
	///<summary>
	///OnDrag以外で見た目のみエレメントをずらす
	///</summary>
	protected virtual void MoveVisual(float _moveX) {
		// Skips rewriting child positions when the shift is unchanged since the last frame.
		if(curMoveX == _moveX) {
			return;
		}
		curMoveX = _moveX;
		float moveX = 0;
		for(int i=0, max=children.Count; i<max; i++) {
			// The shift is applied to each child's recorded starting x, so it does not build up
			// over frames.
			moveX = childrenOriginLocalPos[i].x + _moveX;
			children[i].localPosition = new Vector3(moveX, children[i].localPosition.y, children[i].localPosition.z);
		}
	}



	///<summary>
	///データの受け皿
	///</summary>
	public class DataBase
	{
		///<summary>
		///ScrollViewBaseの継承先が処理対象のアイテムのデータを保持／見た目のスクリプトに数値でデータを送るのとアイテムの配列の参照を行うのに使う
		///</summary>
		public int dataID;
			
		/// <summary>
		/// The dataID must be unique within a list; every lookup matches by it and takes the first
		/// match.
		/// </summary>
		public DataBase(int _dataID) {
			this.dataID = _dataID;
		}
	}
}
