/*
 * Localizes an NGUI widget from a key. At Start the key gets an "@" prefix, is expanded through
 * Localization2.Get and is written to the widget. The value setter decides where text goes: a
 * label's text or its parent input's placeholder, or a sprite's name and its parent button's
 * normal sprite.
 */
using UnityEngine;
using System;
/// <summary>
/// 多语言支持
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Localize2")]
public class UILocalize2 : MonoBehaviour
{
    public string key;

    private string curValue = string.Empty;

    void OnEnable()
    {
    }

    // Use this for initialization
    void Start()
    {
        OnLocalize();
    }

    public string value
    {
        get
        {
            return curValue;
        }
        set
        {
            // Null or empty values are ignored, and curValue changes only when the widget is a
            // UILabel or UISprite.
            if (!string.IsNullOrEmpty(value))
            {
                UIWidget widget = GetComponent<UIWidget>();
                UILabel lbl = widget as UILabel;
                UISprite sp = widget as UISprite;

                if (lbl != null)
                {
                    UIInput inp = NGUITools.FindInParents<UIInput>(lbl.gameObject);

                    // When the label is the text label of a parent UIInput, the value goes into
                    // defaultText instead of text.
                    if (inp != null && inp.label == lbl)
                    {
                        inp.defaultText = value;
                    }
                    else
                    {
                        lbl.text = value;
                    }
                    curValue = value;
                }
                else if (sp != null)
                {
                    UIButton btn = NGUITools.FindInParents<UIButton>(sp.gameObject);

                    // The button's normalSprite is updated only when the button tweens this very
                    // sprite's object.
                    if (btn != null && btn.tweenTarget == sp.gameObject)
                    {
                        btn.normalSprite = value;
                    }

                    sp.spriteName = value;
                    sp.MakePixelPerfect();

                    curValue = value;
                }
            }
        }
    }

    void OnLocalize()
    {
        if(!key.StartsWith("@"))
        {
            key = "@" + key;
        }

        if (string.IsNullOrEmpty(key))
        {
            UILabel lbl = GetComponent<UILabel>();
            //get default value
            if (lbl != null)
            {
                key = lbl.text;
            }
        }

        if (!string.IsNullOrEmpty(key))
        {
            string value = Localization2.Get(key);
            // Skips the write when the expanded text already equals the stored value.
            if (!IsSet(value))
            {
                this.value = value;
            }
        }
    }




    bool IsSet(string value)
    {
        return this.value == value;
    }


}
