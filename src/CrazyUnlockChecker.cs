/*
 * Reads and extends the crazy unlock list kept in UserStorage.Game, copying the stored array into
 * a list each time.
 */
using System.Collections.Generic;
using System.Linq;

public class CrazyUnlockChecker
{
    //クレイジーチャプターが解放されてるかを確認
    public bool IsUnlock(int _chapterID)
    {
        //クレイジーの解放状態
        List<int> _unlockList = new List<int>(UserStorage.Game.unlockCrazyList);

        // FindIndex yields -1 when the ID is absent, and the method returns the comparison with
        // -1.
        return _unlockList.FindIndex((int e) => { return e == _chapterID; }) == -1;
    }

    //解放リストに追加
    public void AddAtUnlockList(int _chapterID)
    {
        List<int> _unlockList = new List<int>(UserStorage.Game.unlockCrazyList);

        _unlockList.Add(_chapterID);

        // A new array replaces the stored one; the ID is appended without checking for an existing
        // entry.
        UserStorage.Game.unlockCrazyList = _unlockList.ToArray();
    }
}
