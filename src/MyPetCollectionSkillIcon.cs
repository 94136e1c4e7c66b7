/// <summary>
/// Skill icon for the pet collection skill's first slot, shown while show1 is set.
/// </summary>
public class MyPetCollectionSkillIcon : SkillIconBase
{
  public override bool IsEnabled()
  {
    return G.ME.petCollectionSkill.show1;
  }

  protected override string GetIconName()
  {
    return G.ME.petCollectionSkill.icon1;
  }
}
