/*
 * Singleton store of pooled field-item prefabs for random boxes. Init loads one prefab per item
 * type, creates a pool of one for each, and keys it by an integer. GetItem spawns from that pool
 * and records the instance, and RestoreItem recycles only instances it handed out. Init must run
 * before GetItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomBoxItemRepository : SingletonMB2<RandomBoxItemRepository>
{
    private Dictionary<int, GameObject> itemPrefabs = null;
    private List<ItemBase> _spawnedItemList = new List<ItemBase>();

    public void Init()
    {
        itemPrefabs = new Dictionary<int, GameObject>();
        // GetItem looks prefabs up by the TYPE_ITEM value cast to int, so each key here must equal
        // that type's numeric value. A type that is not listed throws KeyNotFoundException.
        itemPrefabs.Add(202, CreateItem(TYPE_ITEM.battery));
        itemPrefabs.Add(1, CreateItem(TYPE_ITEM.fever));
        itemPrefabs.Add(5, CreateItem(TYPE_ITEM.giant));
        itemPrefabs.Add(3, CreateItem(TYPE_ITEM.score2x));
        itemPrefabs.Add(4, CreateItem(TYPE_ITEM.magnet));
        itemPrefabs.Add(2, CreateItem(TYPE_ITEM.shield));
    }

    public ItemBase GetItem(TYPE_ITEM _itemType, Vector3 _pos)
    {
        ItemBase item = itemPrefabs[(int)_itemType].Spawn(_pos).GetComponent<ItemBase>();
        // The scale is set back to one on every spawn, because a pooled instance may come back
        // with a scale from an earlier use.
        item.transform.localScale = Vector3.one;
        item.PlayParticles();
        _spawnedItemList.Add(item);
        return item;
    }

    public bool RestoreItem(ItemBase _item)
    {
        // An item that was not spawned here returns false and is left untouched.
        int index = _spawnedItemList.FindIndex(e => e == _item);
        if (index == -1)
            return false;
        _item.PauseParticles();
        _item.Recycle();
        _spawnedItemList.RemoveAt(index);
        return true;
    }

    private GameObject CreateItem(TYPE_ITEM _itemType)
    {
        GameObject origin = ResourceAssetService.Load<GameObject>(PrefabUtil.GetFieldItem(_itemType));

        ObjectPoolExtensions.CreatePool(origin, 1);
        return origin;
    }
}
