/// <summary>
/// Keeps adventure-stage booster selections in UserStorage.Game.boosterLockAdv.
/// </summary>
public class StageBooster : BoosterBase
{
    public override int[] GetSaveData()
    {
        return UserStorage.Game.boosterLockAdv;
    }

    public override void Save(int[] _infoList)
    {
        UserStorage.Game.boosterLockAdv = _infoList;
    }
}
