/// <summary>
/// 月球や木星などを再現できる、重力、摩擦力が入ったクラス
/// </summary>
public class WorldEnvironment
{
    //重力
    public float gravity = 9.8f;
    //摩擦力
    public float groundFriction = 0.91f;
    public WorldEnvironment()
    {
    }

    /// <summary>
    /// Formats as gravity|groundFriction, which gives 9.8|0.91 with the defaults under a culture
    /// that uses a dot for decimals.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}|{1}", this.gravity, this.groundFriction);
    }
}
