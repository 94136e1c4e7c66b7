/*
 * Draws a row of level marks. Reached levels show enabled, unreached levels within the current
 * step show disabled, and the rest are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionLevelMark : MonoBehaviour
{
    [SerializeField]
    private List<CollectionLevelMarkItem> itemList;

    private readonly int FIRST_STEP_MAX_LEVEL = 5;

    //============================================================
    // ●Method
    //============================================================  
    public void Set(int _collectionLevel, int _maxLevel)
    {
        for(int i = 0; i < itemList.Count; i++)
        {
            itemList[i].Hide();
        }

        // A level of zero or less leaves every mark hidden.
        if(_collectionLevel <= 0)
        {
            return;
        }

        for(int i = 0; i < _collectionLevel; i++)
        {
            itemList[i].Enable();
        }

        // Up to level 5 only the first five marks are drawn; beyond it the row extends to
        // _maxLevel. Example: level 3 enables marks 0 to 2 and disables 3 and 4. Level 7 with max
        // 10 enables 0 to 6 and disables 7 to 9.
        int limit = FIRST_STEP_MAX_LEVEL;
        if(FIRST_STEP_MAX_LEVEL < _collectionLevel)
        {
            limit = _maxLevel;
        }

        for(int i = _collectionLevel; i < limit; i++)
        {
            itemList[i].Disable();
        }
    }
}
