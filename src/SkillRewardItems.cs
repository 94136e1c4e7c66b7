/*
 * Places reward items from the player's pots onto pivot objects in the scene, then plays the
 * pickup sequence into the reward card panel. Init hides every pivot's shadow. If some pot holds a
 * positive amount, it spawns one prefab per nonzero pot on the pivots, shows each used pivot's
 * shadow, records item, shadow and reward together, and enables the collider. PlayGettingAct opens
 * the card panel, hides the items one by one at 0.4-second steps while adding each reward as a
 * card, and shows the panel's buttons 0.4 seconds after the last one. Awake caches the collider
 * and starts with it off.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillRewardItems : MonoBehaviour
{
    /// <summary>
    /// Keeps the spawned object, its pivot's shadow and the reward aligned, so PlayGettingAct can
    /// hide both objects and pass on the reward together.
    /// </summary>
    class RewardItem
    {
        public GameObject item;
        public GameObject shadow;
        public DReward reward;
    }

    #region Encapsulation Variables
    private List<RewardItem> rewardItemList;
    #endregion

    #region Private Variables
    private Collider col;
    #endregion

    #region Public Method
    public void Init(List<Transform> _pivotList)
    {
        HideAllItemShadows(_pivotList);

        // When no pot has a positive amount, nothing is spawned, rewardItemList is not rebuilt and
        // the collider stays off.
        if (IsAllEmpty() == true)
        { 
            return;
        }

        // Every reward type present in the pots needs an entry here, because the dictionary
        // indexer throws KeyNotFoundException for a missing key.
        Dictionary<TYPE_REWARD, string> _itemPathInfo = new Dictionary<TYPE_REWARD, string>()
        {
            { TYPE_REWARD.coin,                 "LobbyKit/Items/PI_Coin"           },
            { TYPE_REWARD.cube,                 "LobbyKit/Items/PI_ItemGem"        },
            { TYPE_REWARD.bube,                 "LobbyKit/Items/PI_ItemGemBlack"   },
            { TYPE_REWARD.key1,                 "LobbyKit/Items/PI_ItemKeyA"       },
            { TYPE_REWARD.key2,                 "LobbyKit/Items/PI_ItemKeyB"       },
            { TYPE_REWARD.key3,                 "LobbyKit/Items/PI_ItemKeyC"       },
            { TYPE_REWARD.spin1D,               "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.spin4H,               "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.tbox1D,               "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.tbox4H,               "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.revive,               "LobbyKit/Items/PI_ItemTicketA"    },
            { TYPE_REWARD.booster1,             "LobbyKit/Items/PI_ItemTicketB"    },
            { TYPE_REWARD.booster2,             "LobbyKit/Items/PI_ItemTicketC"    },
            { TYPE_REWARD.booster3,             "LobbyKit/Items/PI_ItemTicketD"    },
            { TYPE_REWARD.car,                  "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.pet,                  "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.carGatcha,            "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.petGatcha,            "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.carGatchaTicket,      "LobbyKit/Items/PI_ItemRandomBox"  },
            { TYPE_REWARD.petGatchaTicket,      "LobbyKit/Items/PI_ItemRandomBox"  }
        };

        _pivotList.Shuffle();
        int _curIndex = 0;

        List<GameObject> _itemObjList = new List<GameObject>();
        List<DReward> _gammaItemList = new List<DReward>();
        List<GameObject> _shadowList = new List<GameObject>();

        foreach (KeyValuePair<TYPE_REWARD, SafeInt> _pair in G.ME.pots)
        {
            // Only as many pots as there are pivots get placed, so with 6 nonzero pots and 4
            // pivots only the first 4 are placed.
            if (_curIndex == _pivotList.Count)
            {
                break;
            }

            int _rewardAmount = _pair.Value.Get();

            // Zero-amount pots are skipped without using a pivot, so _curIndex counts placed items
            // only.
            if (_rewardAmount == 0)
            {
                continue;
            }

            TYPE_REWARD _actorType = _pair.Key;

            GameObject _itemObj = ResourceAssetService.CreateGameObject(_itemPathInfo[_actorType]);
            _itemObj.transform.parent = _pivotList[_curIndex];

            _itemObj.transform.localPosition = Vector3.zero;
            _itemObj.transform.localScale = Vector3.one;
            _itemObj.transform.localRotation = Quaternion.identity;

            _itemObjList.Add(_itemObj);
            // Each pot becomes one reward built from its type, 1 and the pot amount.
            _gammaItemList.Add(new DReward(_actorType, 1, _rewardAmount));

            _shadowList.Add(ShowItemShadow(_pivotList[_curIndex]));

            _curIndex += 1;
        }

        rewardItemList = new List<RewardItem>();

        // The three lists grow in step, so index i refers to the same pot in each.
        for (int i = 0; i < _itemObjList.Count; i++)
        {
            RewardItem _rewardItem = new RewardItem();
            _rewardItem.item = _itemObjList[i];
            _rewardItem.shadow = _shadowList[i];
            _rewardItem.reward = _gammaItemList[i];

            rewardItemList.Add(_rewardItem);
        }

        ColliderOn();
    }

    public void PlayGettingAct()
    { 
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        var panelSkillRewardItem = PopupControl.OpenPopup(TYPE_POPUP.skillRewardItem) as PanelSkillRewardItem;
        panelSkillRewardItem.Init();

        float _delay = 0;
        panelSkillRewardItem.SetCardTable(rewardItemList.Count);

        for (int i = 0; i < rewardItemList.Count; i++)
        { 
            // Item i fires at 0.4 times i seconds, so three items fire at 0, 0.4 and 0.8.
            _delay = 0.4f * i;
            // Declared inside the loop, so each delayed callback captures its own item instead of
            // a shared variable.
            var _rewardItem = rewardItemList[i];

            StartCoroutine(DoAfterDelay(() =>
            {
                _rewardItem.item.SetActive(false);
                _rewardItem.shadow.SetActive(false);

                panelSkillRewardItem.AddItemInfo(_rewardItem.reward);
            }, _delay));
        }

        // _delay holds the last item's delay, so the buttons appear 0.4 seconds later: 1.2 seconds
        // with three items, or 0.4 with none.
        StartCoroutine(DoAfterDelay(() =>
        {
            panelSkillRewardItem.ShowOkBtns();
			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        }, (_delay + 0.4f)));

        // The collider is disabled immediately, before any of the delayed steps runs.
        ColliderOff();
    }
    #endregion

    #region Panel Method
    private void Awake()
    {
        // The collider must sit on this same GameObject for ColliderOn and ColliderOff to toggle
        // it.
        col = GetComponent<Collider>();
        ColliderOff();
    }
    #endregion

    #region Coroutine
    private IEnumerator DoAfterDelay(Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        _do();
    }
    #endregion

    #region Helper Method
    private void ColliderOn()
    {
        col.enabled = true;
    }

    private void ColliderOff()
    {
        col.enabled = false;
    }

    /// <summary>
    /// Returns true when no pot has a positive amount, including when there are no pots at all.
    /// </summary>
    private bool IsAllEmpty()
    {
        bool _isEmpty = true;

        foreach (KeyValuePair<TYPE_REWARD, SafeInt> _pair in G.ME.pots)
        {
            int _rewardAmount = _pair.Value.Get();

            if (0 < _rewardAmount)
            {
                _isEmpty = false;
                break;
            }
        }

        return _isEmpty;
    }

    private void HideAllItemShadows(List<Transform> _shadowParentList)
    {
        GameObject _shadowObject = null;

        for(int i = 0; i < _shadowParentList.Count; i++)
        {
            _shadowObject = GetItemShadowFromParent(_shadowParentList[i]);
            _shadowObject.SetActive(false);
        }
    }

    private GameObject ShowItemShadow(Transform _shadowParent)
    {
        GameObject _shadowObject = GetItemShadowFromParent(_shadowParent);
        _shadowObject.SetActive(true);

        return _shadowObject;
    }

    private GameObject GetItemShadowFromParent(Transform _shadowParent)
    {
        // Each pivot's first child is treated as its shadow, so every pivot needs at least one
        // child.
        return _shadowParent.GetChild(0).gameObject;
    }
    #endregion
}
