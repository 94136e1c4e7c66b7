/*
 * Wires the child button named "Achievement" to an action given through Init, which defaults to a
 * no-op so a click before Init does nothing. On Awake it shows the Img_1 sprite and hides
 * Img_1_ios.
 */
using System;
using UnityEngine;

public class AccountAchieveButton : MonoBehaviour
{
    UIButton btnAchievement;
    UISprite sprAOS;
    UISprite sprIOS;

    System.Action onClick = ()=>{ };

    public void Init(System.Action _onClick)
    {
        onClick = _onClick;
    }

    public void SetActive(bool _enabled)
    {
    }

    void Awake()
    {
        btnAchievement = NguiUtil.SetButtonCallback(this.transform, "Achievement", OnClick_Achievement);

        sprAOS = btnAchievement.transform.Find("Img_1").GetComponent<UISprite>();
        sprIOS = btnAchievement.transform.Find("Img_1_ios").GetComponent<UISprite>();

        NGUITools.SetActive(sprAOS.gameObject, true);
        NGUITools.SetActive(sprIOS.gameObject, false);
    }

    void OnClick_Achievement()
    {
        onClick();
    }
}
