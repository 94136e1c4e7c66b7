/*
 * Hides and reveals a fixed set of map blocks as a group. Init attaches each holder and the reward
 * object under the map block found at its position, then pairs those map blocks by index with the
 * serialized CrazyMapBlock list, holders first and reward last. MoveUpAll raises the blocks in a
 * staggered order and MoveDownAll lowers them one frame apart. Each calls its callback once every
 * block it started has reported completion. Clear destroys whatever was reparented under the
 * CrazyMapBlock objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class CrazyMapBlockMover : MonoBehaviour {
    
    //道を失踪させるオブジェクトをここに登録
    [SerializeField]
    private List<CrazyMapBlock> crazyMapBlock;

    public void Init(List<Transform> _holderList, Transform _rewardObj, List<Transform> _mapBlockList, float _bottomY) {

        // Children left under the CrazyMapBlock objects by an earlier Init are removed before new
        // ones are attached.
        Clear();

        List<Transform> _targetMapBlock = new List<Transform>();

        for(int i = 0; i < _holderList.Count; i++) {
            _targetMapBlock.Add(AttachHolderUnderMapBlock(_holderList[i], _mapBlockList));
        }
        // The reward object's block is added last, so it pairs with the last entry of
        // crazyMapBlock.
        _targetMapBlock.Add(AttachRewardObjUnderMapBlock(_rewardObj, _mapBlockList));
        InitTargetMapBlockList(_targetMapBlock, _bottomY);
    }

    public void Clear()
    {
        for (int i = 0; i < crazyMapBlock.Count; i++)
        {
            for(int j = 0;j < crazyMapBlock[i].transform.childCount;j++)
            {
                // Destroy is deferred to the end of the frame, so childCount does not shrink while
                // this loop runs.
                Destroy(crazyMapBlock[i].transform.GetChild(j).gameObject);
            }
        }
    }

    //全ブロック移動
    public void MoveUpAll(Action _onEnd) {
        StartCoroutine(MoveUpAll_Async(_onEnd));
    }
    
    //全ブロック消失
    public void MoveDownAll(Action _onEnd) {
        StartCoroutine(MoveDownAll_Async(_onEnd));
    }


    //全ブロック消失
    public void MoveDownAllDirectly()
    {
        for (int i = 0; i < crazyMapBlock.Count; i++)
        {
            crazyMapBlock[i].MoveDownDirectly();
        }
    }

    //時間差でブロック移動
    private IEnumerator MoveUpAll_Async(Action _onEnd) {

        //移動終了のブロックの数
        int _moveEndNum = 0;
        List<MoveInfo> _crazyMapBlockRandom = new List<MoveInfo>();
        // Indexes 0 to 4 are fixed here, so crazyMapBlock needs at least five entries, and only
        // these five count toward completion. Tracing the delays: block 0 starts at 0s, blocks 2
        // and 1 near 0.1s, block 4 near 0.2s and block 3 near 0.3s; they end near 0.2, 0.4, 0.45,
        // 0.7 and 0.65s, so _onEnd fires near 0.7s.
        _crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[0], 0.2f, 0.1f));
        _crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[2], 0.3f, 0f));
        _crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[1], 0.35f, 0.1f));
        _crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[4], 0.5f, 0.1f));
        _crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[3], 0.35f, 0.1f));

        for (int i = 0; i < _crazyMapBlockRandom.Count; ++i) {
            _crazyMapBlockRandom[i].block.MoveUp(_crazyMapBlockRandom[i].duration, () => {

                _moveEndNum++;
                // _moveEndNum is shared by every callback, so the fifth completion, whichever
                // block it comes from, triggers _onEnd.
                if(_moveEndNum == _crazyMapBlockRandom.Count) {
                    _onEnd();
                }
            });

            yield return new WaitForSeconds(_crazyMapBlockRandom[i].delay);
        }

    }
    private IEnumerator MoveDownAll_Async(Action _onEnd) {

        //移動終了のブロックの数
        int _moveEndNum = 0;

        for (int i = 0; i < crazyMapBlock.Count; ++i) {
            crazyMapBlock[i].MoveDown(() => {
                _moveEndNum++;
                if(_moveEndNum == crazyMapBlock.Count) {
                    _onEnd();
                }
            });

            // A zero wait still suspends the coroutine, so each block starts one frame after the
            // previous one.
            yield return new WaitForSeconds(0f);
        }

    }

    //位置からブロック（大地？）を探す
    private Transform FindMapBlock(Vector3 _targetPos, List<Transform> _mapBlockList)
    {

        int _mapBlockID = _mapBlockList.FindIndex((Transform e) => {
            // Any block within 1 unit counts as a match, and FindIndex returns the first such
            // block in list order.
            return Vector3.Distance(e.position, _targetPos) < 1f;
        });
        if(_mapBlockID == -1)
        {
            Debug.LogError("There is no map block about targetPos");
        }

        return _mapBlockList[_mapBlockID];
    }



    //看板をブロックの任意のものの下に格納する
    private Transform AttachHolderUnderMapBlock(Transform _holder, List<Transform> _mapBlockList) {
        Transform _mapBlock = FindMapBlock(_holder.position, _mapBlockList);
        // Assigning parent keeps the world position, so the holder stays where it is and then
        // moves with its map block.
        _holder.transform.parent = _mapBlock;
        return _mapBlock;
    }

    private Transform AttachRewardObjUnderMapBlock(Transform _rewardObj, List<Transform> _mapBlockList) {
        Transform _mapBlock = FindMapBlock(_rewardObj.position, _mapBlockList);
        _rewardObj.transform.parent = _mapBlock;
        return _mapBlock;
    }

    //連携対象のアイテムをブロックオブジェクくと対応させる
    private void InitTargetMapBlockList(List<Transform> _targetBlockList, float _bottomY) {

        if(_targetBlockList.Count != crazyMapBlock.Count) {
            Debug.LogError("_targetBlockList.Count != crazyMapBlock.Count");
        }

        for(int i = 0; i < _targetBlockList.Count; ++i) {
            //ブロックごとの連携対象リストを格納
            crazyMapBlock[i].Init(_targetBlockList[i], _bottomY);
        }
    }

    //道と道上にある看板などの情報
    private class MoveInfo
    {
        public CrazyMapBlock block;
        public float duration;
        public float delay;

        public MoveInfo(CrazyMapBlock _block, float _duration, float _delay)
        {
            block = _block;
            duration = _duration;
            delay = _delay;
        }
    }
}
