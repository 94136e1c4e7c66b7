/// <summary>
/// Keeps crazy-mode booster selections in UserStorage.Game.boosterLockCrazy.
/// </summary>
public class CrazyBooster : BoosterBase
{
    public override int[] GetSaveData()
    {
        return UserStorage.Game.boosterLockCrazy;
    }

    public override void Save(int[] _infoList)
    {
        UserStorage.Game.boosterLockCrazy = _infoList;
    }
}
