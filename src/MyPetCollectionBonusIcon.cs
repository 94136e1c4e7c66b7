/// <summary>
/// Skill icon for the pet collection bonus slot, shown while show2 is set.
/// </summary>
public class MyPetCollectionBonusIcon : SkillIconBase
{
  public override bool IsEnabled()
  {
    return G.ME.petCollectionSkill.show2;
  }

  protected override string GetIconName()
  {
    return G.ME.petCollectionSkill.icon2;
  }
}
