using UnityEngine;
using DG.Tweening;


///<summary>
///ページ内のアイテム
///</summary>
public abstract class PageViewItemBase : MonoBehaviour
{
	///<summary>
	///データの受け皿
	///</summary>
	public abstract class DataBase {}
		
		
	///<summary>
	///データをもらう
	///</summary>
	public abstract void SetData(DataBase _data);
}
