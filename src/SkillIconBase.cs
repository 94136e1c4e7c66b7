/*
 * Base for one skill icon. Subclasses decide its visibility and sprite name, and Set copies that
 * name onto the icon sprite.
 */
using UnityEngine;

public abstract class SkillIconBase : MonoBehaviour
{
  [SerializeField]
  private UISprite icon;

  public abstract bool IsEnabled();
  protected abstract string GetIconName();

  public void Set()
  {
    icon.spriteName = GetIconName();
  }
}
