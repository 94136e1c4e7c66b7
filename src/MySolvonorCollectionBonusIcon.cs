public class MySolvonorCollectionBonusIcon : SkillIconBase
{
  /// <summary>
  /// Visible only while the bonus slot of the solvonor collection skill is shown.
  /// </summary>
  public override bool IsEnabled()
  {
    return G.ME.solvonorCollectionSkill.show2;
  }

  protected override string GetIconName()
  {
    return G.ME.solvonorCollectionSkill.icon2;
  }
}
