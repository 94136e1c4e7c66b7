/*
 * Shows event progress. Init either uses event data already held in G.EVENT or first calls
 * ClaimEventRewards and loads the first returned event into G.EVENT. InitProgress fills the
 * labels, builds one ItemEvent per step and queues newly earned steps in earned. Stamping those
 * starts in LazyStart or in the server success callback, whichever runs second, tracked by
 * lazyStarted and earned. The reward confirm popup opens after the stamps, and missing or empty
 * event data closes the panel.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class PanelEvent : BasePanel
{
	[SerializeField] private UILabel lblName;
	[SerializeField] private UILabel lblStep;
	[SerializeField] private UILabel lblCond;
	[SerializeField] private UITable container;
	[SerializeField] private UILabel lblRemainDay;
	/// <summary>
	/// Null until InitProgress runs; LazyStart reads null as the server reply still pending.
	/// </summary>
	private List<ItemEvent> earned;
	private bool lazyStarted;

	public override void Close()
	{
		DestroyWithTween();
	}
	
	protected override void InitPanel()
	{
		// Cleared so the open tween starts only through StartTweenDelay in Init.
		this.autoStartTween = false;
		base.InitPanel();
	}

	/// <summary>
	/// _isAutoOpen draws from the G.EVENT data already held. Otherwise the panel claims rewards from
	/// the server first.
	/// </summary>
	public void Init(bool _isAutoOpen)
	{
		if (_isAutoOpen)
		{
			this.InitProgress();
		}
		else
		{
			this.RequestEventInfo();
		}
		
		this.StartTweenDelay(delegate
		{});
	}

	private void RequestEventInfo()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		// The mini loading popup stays up until the reply is handled, or, when there are rewards,
		// until the stamps finish.
		GSApi.impl.ClaimEventRewards(OnSuccess_RequestEventInfo, OnError_RequestEventInfo);
	}

	private void OnError_RequestEventInfo(TYPE_ERROR_MSG _type)
	{
		// Handled only after the opening tween completes.
		this.DoAfterTweenCompleted(
			delegate
			{
				PopupControl.ToggleMiniLoadingPopup(false);
				this.Close();
			}
		);
	}

	private void OnSuccess_RequestEventInfo(Dictionary<string, object> _json)
	{
		this.DoAfterTweenCompleted(
			delegate
			{
				PopupControl.ToggleMiniLoadingPopup(false);
				
				// A missing events key or an empty list both close the panel, and only list[0] is
				// used.
				if(_json.Has("events"))
				{
					var list = _json["events"] as List<object>;
					
					if (list.IsNullOrEmpty<object>())
					{
						this.Close();
					}
					else
					{
						G.EVENT.UpdateByJson(list[0] as Dictionary<string, object>);
						this.InitProgress();
						
						// If LazyStart already ran, it found earned null and did nothing, so the
						// rewards start here.
						if (this.lazyStarted && !this.earned.IsNullOrEmpty<ItemEvent>())
						{
							this.ProcReward();
						}
					}
				}
				else
				{
					this.Close();	
				}
			}
		);
	}

	private void InitProgress()
	{
		var info = Singleton<TableEventType>.instance.GetInfo((int)G.EVENT.eventType);
		this.lblName.text = info.name;
		this.lblStep.text = Localization2.Get("@AC_0033|" + G.EVENT.step);
		this.lblCond.text = info.cond + " × " + G.EVENT.score;
		// remainTime is negated before it is passed to ConvertTimeAgo.
		this.lblRemainDay.text = string.Format("{0} [F3E52CFF]{1}[-]", Localization2.Get("@AD_0247"), TimeUtil.ConvertTimeAgo(-G.EVENT.remainTime, false));
		
		this.earned = new List<ItemEvent>();
		GameObject gameObject = this.container.gameObject;
		Singleton<TableRewardType>.instance.GetInfo(1);
		
		for (int i = 0; i < G.EVENT.infos.Count; i++)
		{
			var itemEvent = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Scene/PanelItems/ItemEvent")).GetComponent<ItemEvent>();
			itemEvent.Init(i + 1, G.EVENT.infos[i], info.cond);
			
			// Only new steps are animated later; the others show their stamp state at once, with
			// no tween.
			if(G.EVENT.infos[i].isNew)
			{
				this.earned.Add(itemEvent);
			}
			else
			{
				itemEvent.UpdateStamp(0f);
			}
		}
		
		container.Reposition();
		// Cleared after every item has received its DEvent.
		G.EVENT.Clear();
	}

	public override void LazyStart()
	{
		base.LazyStart();
		this.lazyStarted = true;
		
		if (this.earned == null)
		{
			// The server reply is still pending; OnSuccess_RequestEventInfo starts the rewards.
		}
		else if (this.earned.IsNullOrEmpty<ItemEvent>())
		{
			// No new rewards, so this only hides the loading popup.
			PopupControl.ToggleMiniLoadingPopup(false);
		}
		else
		{
			this.ProcReward();
		}
		
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	}

	public void OnClickClose()
	{
		this.Close();
	}

	public void ProcReward()
	{
		StartCoroutine(ProcReward_Internal());
	}

	private IEnumerator ProcReward_Internal()
	{
		// E.g. with three stamps: 0.2 s wait, then each stamp starts 0.2 s after the previous, so
		// the popup opens at 0.2 + 0.6 + 0.5 = 1.3 s.
		yield return new WaitForSeconds(0.2f);
		
		for (int i = 0; i < this.earned.Count; i++)
		{
			this.earned[i].UpdateStamp(0.35f);
			yield return new WaitForSeconds(0.2f);
		}
		
		yield return new WaitForSeconds(0.5f);
		PopupControl.ToggleMiniLoadingPopup(false);
		
		var confirm = PopupControl.OpenPopup(TYPE_POPUP.eventsRewardConfirm) as PanelEventRewardConfirm;
		confirm.Init();
	}
}
