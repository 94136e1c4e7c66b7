/*
 * Binds the child button named "Rank" to an action given through Init, which defaults to a no-op.
 * In Awake it shows the Img_1 sprite under that button and hides Img_1_ios.
 */
using System;
using UnityEngine;

public class AccountRankButton : MonoBehaviour
{
    UIButton btnRank;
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
        btnRank = NguiUtil.SetButtonCallback(this.transform, "Rank", OnClick_Rank);

        sprAOS = btnRank.transform.Find("Img_1").GetComponent<UISprite>();
        sprIOS = btnRank.transform.Find("Img_1_ios").GetComponent<UISprite>();

        NGUITools.SetActive(sprAOS.gameObject, true);
        NGUITools.SetActive(sprIOS.gameObject, false);
    }

    void OnClick_Rank()
    {
        onClick();
    }
}
