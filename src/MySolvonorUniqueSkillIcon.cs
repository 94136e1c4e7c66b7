/// <summary>
/// Skill icon that is always shown, using the current car's ability icon.
/// </summary>
public class MySolvonorUniqueSkillIcon : SkillIconBase
{
  public override bool IsEnabled()
  {
    return true;
  }

  protected override string GetIconName()
  {
    return G.ME.car.abIcon;
  }
}
