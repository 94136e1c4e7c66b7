/*
 * Five badge counters, each held in a SafeInt behind a property whose setter calls Reset.
 * UpdateByJson fills gift, vs and quest when present; carCollection and petCollection change only
 * through their setters.
 */
using System.Collections.Generic;
using UnityEngine;


public class DBadge
{
    SafeInt giftF = new SafeInt();
    public int gift
    {
        get
        {
            return giftF.Get();
        }

        set
        {
            giftF.Reset(value);
        }
    }

    SafeInt vsF = new SafeInt();
    public int vs
    {
        get
        {
            return vsF.Get();
        }

        set
        {
            vsF.Reset(value);
        }
    }

    SafeInt questF = new SafeInt();
    public int quest
    {
        get
        {
            return questF.Get();
        }

        set
        {
            questF.Reset(value);
        }
    }

    SafeInt carCollectionF = new SafeInt();
    public int carCollection
    {
        get
        {
            return carCollectionF.Get();
        }

        set
        {
            carCollectionF.Reset(value);
        }
    }

    SafeInt petCollectionF = new SafeInt();
    public int petCollection
    {
        get
        {
            return petCollectionF.Get();
        }

        set
        {
            petCollectionF.Reset(value);
        }
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        // Missing keys keep the previous counts.
        if (_json.Has("gift"))
        {
            gift = int.Parse(_json["gift"].ToString());
        }

        if (_json.Has("vs"))
        {
            vs = int.Parse(_json["vs"].ToString());
        }

        if (_json.Has("quest"))
        {
            quest = int.Parse(_json["quest"].ToString());
        }
    }
}
