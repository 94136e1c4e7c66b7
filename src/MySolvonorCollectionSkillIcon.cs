public class MySolvonorCollectionSkillIcon : SkillIconBase
{
  /// <summary>
  /// Visible only while the main slot of the solvonor collection skill is shown.
  /// </summary>
  public override bool IsEnabled()
  {
    return G.ME.solvonorCollectionSkill.show1;
  }

  protected override string GetIconName()
  {
    return G.ME.solvonorCollectionSkill.icon1;
  }
}
