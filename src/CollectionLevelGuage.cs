/*
 * Shows collection progress as a bar plus one reward-state object, both read from the
 * PanelInvenBase given to Init, and dispatches an event when the reward button is clicked. Init
 * must run before Set, since both helpers read inven.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionLevelGuage : MonoBehaviour
{
    [SerializeField]
    private UIProgressBar progressBar;

    [SerializeField]
    private List<GameObject> rewardStateList;

    [SerializeField]
    private UIButton btnReward;

    private PanelInvenBase inven;

    //============================================================
    // ●Method
    //============================================================  
    public void Init(PanelInvenBase _inven)
    {
        inven = _inven;

        Set();
    }

    public void Set()
    {
        SetGauge();
        SetRewardState();
    }

    //============================================================
    // ●Overwrite method
    //============================================================  
    private void Awake()
    {
        EventDelegate.Set(btnReward.onClick, OnClickReward);
    }

    //============================================================
    // ●Internal method
    //============================================================  
    private void SetGauge()
    {
        // Example: level 3 with condition 4 gives 0.75. Level 6 with condition 4 gives 1.5, which
        // is clamped to 1 so the bar never overfills.
        float rate = (float)inven.GetCollectionLevel() / (float)inven.GetCollectionCondition();
        rate = Mathf.Min(1.0f, rate);
        progressBar.value = rate;
    }

    private void SetRewardState()
    {
        for (int i = 0; i < rewardStateList.Count; i++)
        {
            NGUITools.SetActive(rewardStateList[i], false);
        }

        // The reward state value indexes rewardStateList, so exactly that one object stays active.
        // The list needs an entry for every state value.
        NGUITools.SetActive(rewardStateList[(int)inven.GetRewardState()], true);
    }

    //============================================================
    // ●Callback
    //============================================================ 
    private void OnClickReward()
    {
        G.DispatchEvent(EventCreator.ClickCollectionRewardBtn());
    }
}
