/*
 * Moves one map block between its starting position and a lowered position with iTween, writing
 * each tweened value to the block's world position. Init must run first: it places this holder on
 * the block, reparents the block under it and records both end points, which MoveDown, MoveUp and
 * MoveDownDirectly then use.
 */
using System;
using UnityEngine;

public class CrazyMapBlock : MonoBehaviour {
    
    //ブロック本体
    Transform block;

    //ブロックの初期位置
    Vector3 originPos = Vector3.zero;
    //ブロックが消える位置
    Vector3 bottomPos = Vector3.zero;

    //移動完了の時の処理
    Action onMoveEnd = ()=>{};

    //初期化
    public void Init(Transform _block, float _bottomY) {
        block = _block;
        // The holder is moved onto the block before reparenting, so the block keeps its world
        // position and sits at a zero offset under the holder.
        transform.position = _block.position;
        _block.parent = transform;
        originPos = _block.position;
        bottomPos = new Vector3(originPos.x, _bottomY, originPos.z);
    }

    //下に移動
    public void MoveDown(Action _onEnd) {
        Move(originPos, bottomPos, 0.42f, iTween.EaseType.easeInBack, _onEnd);
    }

    //下に直座標移動
    public void MoveDownDirectly()
    {
        block.position = bottomPos;
    }

    //上に移動
    public void MoveUp(float _duration, Action _onEnd) {
        Move(bottomPos, originPos, _duration, iTween.EaseType.easeOutBack, _onEnd);
    }

    //移動
    private void Move(Vector3 _from, Vector3 _to, float _duration, iTween.EaseType _easeType, Action _onEnd) {
        // Only the latest callback is kept, so starting a new move before the previous one
        // completes replaces the earlier callback.
        onMoveEnd = _onEnd;

        // The tween runs on the block's GameObject, but its update and complete messages go to
        // this holder, which copies each interpolated Vector3 onto the block.
        iTween.ValueTo(block.gameObject, iTween.Hash(
            "name",             "MoveDownCrazyMapBlock",
            "from",             _from,
            "to",               _to,
            "time",             _duration,
            "easetype",         _easeType,
            "onupdate",         "OnUpdateTween",
            "onupdatetarget",   gameObject,
            "oncomplete",       "OnCompleteTween",
            "oncompletetarget", gameObject
        ));
    }

    //移動中の処理
    private void OnUpdateTween(Vector3 _curPos) {
        block.position = _curPos;
    }
    //移動完了の処理
    private void OnCompleteTween() {
        onMoveEnd();
    }
}
