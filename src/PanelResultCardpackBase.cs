/*
 * Base panel for the card-pack gatcha result, shared by the car and pet panels, which supply the
 * closing event and the tutorial check. Awake resets the visuals to their opening state. Init
 * parses the rewards after the tween delay, adds each new car or pet to G.ME, marks it in
 * UserStorage and wires the buttons. LazyStart plays an intro timed with Invoke that ends in
 * OnClick_Skip, which the skip button can trigger earlier. OnClick_Skip switches to the result
 * scene and runs OpenCards, which deals the cards and then the duplicate bube amounts before
 * enabling retry, close and the per-card inventory buttons.
 */
using System.Collections.Generic;
using System;		
using UnityEngine;

public abstract class PanelResultCardpackBase : BasePanel 
{
	// Button
	[Space(10)]
	[SerializeField] protected UIButton btnRetry;		
	[SerializeField] protected UIButton btnClose;		
	[SerializeField] protected UIButton btnSkip;		
	[SerializeField] protected UIButton btnShare;		
	[SerializeField] protected UIButton btnGatcha;		

	// SnapShot
	[Space(10)]
	[SerializeField] protected SnapShotMaker snapShotMaker;

	// Background
	[Space(10)]
	[SerializeField] protected GameObject bgStart;
	[SerializeField] protected GameObject bgEnd;
	[SerializeField] protected GameObject bgBlack;

	// Animation
	[Space(10)]
	[SerializeField] protected GameObject sceneGatcha;

	[SerializeField] protected GameObject gatScene01;
	[SerializeField] protected GameObject gatScene02;
	[SerializeField] protected GameObject gatScene02_eff01;
	[SerializeField] protected GameObject gatScene02_eff02;
	[SerializeField] protected GameObject gatScene02_box;

	[SerializeField] protected AudioSource gatchaSound;
	[SerializeField] protected AudioSource gatchaSoundEffect;

	// Results
	[Space(10)]
	[SerializeField] protected GameObject sceneResult;

	[SerializeField] protected List<AudioSource> sfxCards;


	// New Rewards
	[Space(10)]
	[SerializeField] protected List<ItemInfo> newRewardInfos;

	[SerializeField] protected List<UILabel> newRewardLabels;

	[SerializeField] protected List<GameObject> newRewardMarks;
	[SerializeField] protected List<UIButton> newRewardChecks;

	[SerializeField] protected List<AudioSource> sfxNewRewards;


	// Dup Rewards
	[Space(10)]
	[SerializeField] protected List<GameObject> dupRewardInfos;

	[SerializeField] protected List<UILabel> dupRewardBubeAmounts;

	[SerializeField] protected List<AudioSource> sfxDupRewards;
		
	//---------------------------
	[System.NonSerialized]
	public bool isNew = false;

	/// <summary>
	/// Filled in Init's delayed callback. A reward's index here is also its index into each
	/// per-card list, so those lists need at least one entry per reward.
	/// </summary>
	protected List<DReward> infos;

	protected Action<int> onSelectGatchaResult;



	protected UnityEngine.Texture2D snapShot;

	/// <summary>
	/// Holds the OpenCards coroutine so that Close and Retry can stop it before destroying the
	/// panel.
	/// </summary>
	protected Coroutine coroutineAct;


	/// <summary>
	/// Acts by phase. Once the close button is visible, it stops the card coroutine, destroys the
	/// panel and fires the subclass's closing event. While the skip button is still visible, it
	/// only skips the intro. While cards are being dealt both buttons are hidden, so the call does
	/// nothing.
	/// </summary>
	public override void Close() 
	{
		if (btnClose.gameObject.activeSelf)
		{
			if (coroutineAct != null)
			{                
				StopCoroutine(coroutineAct);
			}

			DestroyWithoutTween();
			
			FireClosingUIEvent();
		}

		if (btnSkip.gameObject.activeSelf)
		{
			OnClick_Skip();
		}
	}

	protected abstract void FireClosingUIEvent();
	protected abstract void CheckTutorialFlow();


	/// <summary>
	/// Puts the visuals into their pre-intro state: the first gatcha scene and start background on,
	/// the second scene's effects and the result scene off, and every reward card, new mark and
	/// duplicate info hidden.
	/// </summary>
	private void Awake()
	{
		NGUITools.SetActive(btnSkip.gameObject, true);
		NGUITools.SetActive(sceneGatcha.gameObject, true);

		NGUITools.SetActive(btnShare.gameObject, isNew);
		NGUITools.SetActive(btnGatcha.gameObject, true);		

		NGUITools.SetActive(bgStart.gameObject, true);
		NGUITools.SetActive(bgEnd.gameObject, false);
		NGUITools.SetActive(bgBlack.gameObject, true);

		NGUITools.SetActive(gatScene01.gameObject, true);
		NGUITools.SetActive(gatScene02.gameObject, false);
		NGUITools.SetActive(gatScene02_eff01.gameObject, false);
		NGUITools.SetActive(gatScene02_eff02.gameObject, false);
		NGUITools.SetActive(gatScene02_box.gameObject, true);

		NGUITools.SetActive(sceneResult.gameObject, false);
                
		for (int i = 0; i < newRewardInfos.Count; i++)
		{
			NGUITools.SetActive(newRewardInfos[i].gameObject, false);
		}

		for (int i = 0; i < newRewardMarks.Count; i++)
		{
			NGUITools.SetActive(newRewardMarks[i], false);
		}

        for (int i = 0; i < dupRewardInfos.Count; i++)
        {
			NGUITools.SetActive(dupRewardInfos[i], false);			
        }
	}

	/// <summary>
	/// Frees the share snapshot texture and removes the listeners added in InitPanel.
	/// </summary>
	private void OnDestroy()
	{
		ClearSnapShot();
		RemoveUIEventListeners();
	}

	
	protected override void InitPanel()
	{
		autoStartTween = false;

		
		//----------------------------------------
		EventDelegate.Set(btnSkip.onClick, new EventDelegate.Callback(OnClick_Skip));


		//----------------------------------------
		AddUIEventListeners();


		//----------------------------------------
		base.InitPanel();
	}

	public void Init(List<object> json)
	{
		Init(json, null);
	}

	public void Init(List<object> json, Action<int> onSelectGatchaResult)
	{
		this.onSelectGatchaResult = onSelectGatchaResult;

		StartTweenDelay(
			()=>	
			{	
				//----------------------------------------				
				infos = new List<DReward>();
				

				for (int i = 0; i < json.Count; i++)
				{
					// The as cast passes null to DReward for any entry that is not a
					// Dictionary<string, object>.
					DReward reward = new DReward(json[i] as Dictionary<string, object>);
					infos.Add(reward);

					newRewardInfos[i].Init(reward);
				}


				//----------------------------------------
				for (int i = 0; i < infos.Count; i++) 
				{
					DReward rewardData = infos[i];

					// A car or pet with zero bube counts as new, and one with bube above zero
					// counts as a duplicate. IsNewCard and IsDupCard use the same split. New items
					// are built from ext and added to G.ME here, before any animation runs.
					if (rewardData.isCar && rewardData.bube == 0)
					{
						DCar car = new DCar(rewardData.ext, true);

						G.ME.AddPurchasedCar(car);

						UserStorage.SetKey_NewCars(car.pid);
					}
					else if (rewardData.isPet && rewardData.bube == 0)
					{
						DPet pet = new DPet(rewardData.ext, true);

						G.ME.AddPurchasedPet(pet);

						UserStorage.SetKey_NewPets(pet.pid);
					}
				}
				
				
				//----------------------------------------
				InitButtons();		
			}
		);
	}

	/// <summary>
	/// Retry and close start hidden and are shown only when OpenCards finishes.
	/// </summary>
	void InitButtons()
	{
		//----------------------------------------
		EventDelegate.Set(btnRetry.onClick, new EventDelegate.Callback(OnClick_Retry));
        NGUITools.SetActive(btnRetry.gameObject, false);


		//----------------------------------------
		EventDelegate.Set(btnClose.onClick, new EventDelegate.Callback(Close));
        NGUITools.SetActive(btnClose.gameObject, false);


		//----------------------------------------
		EventDelegate.Set(btnGatcha.onClick, new EventDelegate.Callback(OnClick_Gatcha));
		

		//----------------------------------------
        for (int i = 0; i < newRewardChecks.Count; i++)
        {
            NGUITools.SetActive(newRewardChecks[i].gameObject, false);
			
			// Each check button calls OnClick_OpenInven by name with its own index as the only
			// parameter, so check i opens the inventory for infos[i].
			EventDelegate eventDelegate = new EventDelegate(this, "OnClick_OpenInven"); 
			eventDelegate.parameters[0].value = i;
         
            EventDelegate.Set(newRewardChecks[i].onClick, eventDelegate);
        }
	}
	

	/// <summary>
	/// Fades the background music out for the intro, and OnClick_Skip fades it back in.
	/// </summary>
	public override void BeforeLazyStart()
	{
		SoundManager.instance.FadeOutBgm();
	}

	public override void LazyStart()
	{	
		base.LazyStart();

		ShowGatchaAni();
	}

	/// <summary>
	/// CancelInvoke drops any intro step still scheduled, so none of them fires during destruction.
	/// </summary>
	public override void LazyDestroy()
	{
		CancelInvoke();
		
		base.LazyDestroy();
	}


	
	bool IsSolvonor(int index)
	{
		return infos[index].isCar;
	}

	/// <summary>
	/// For example, a pet reward with bube 0 is new and one with bube 30 is a duplicate. Rewards
	/// that are neither car nor pet are neither new nor duplicate.
	/// </summary>
	protected bool IsNewCard(int index)
	{
		DReward rewardData = infos[index];

		if (rewardData.isCar && rewardData.bube == 0)
		{
			return true;
		}

		if (rewardData.isPet && rewardData.bube == 0)
		{
			return true;
		}

		return false;
	}

	bool IsDupCard(int index)
	{
		DReward rewardData = infos[index];

		if (rewardData.isCar && rewardData.bube > 0 )
		{
			return true;
		}

		if (rewardData.isPet && rewardData.bube > 0 )
		{
			return true;
		}

		return false;
	}

	void ClearSnapShot()
	{
		if (snapShot != null)
		{
			GameObject.Destroy(snapShot);
		}
	}




	/// <summary>
	/// Intro timeline in seconds: sound at 0, scene switch at 2.3, first effect and its sound at
	/// 2.4, second effect at 3.3, box hidden at 3.7, and the result through ShowEnd at 4.0.
	/// </summary>
	void ShowGatchaAni()
	{
		Show01Sound();
		Invoke("Show02", 2.3f);
		Invoke("Show03", 2.4f);
		Invoke("Show04", 3.3f);
		Invoke("Show05", 3.7f);
		Invoke("ShowEnd", 4.0f);
	}


	void Show01Sound()
	{
		gatchaSound.Play();
	}
	
	
	void Show02()
	{
		NGUITools.SetActive(gatScene01.gameObject, false);
		NGUITools.SetActive(gatScene02.gameObject, true);
		NGUITools.SetActive(bgStart.gameObject, false);
		NGUITools.SetActive(bgEnd.gameObject, false);
	}	
	
	void Show03()
	{		

		NGUITools.SetActive(gatScene02_eff01.gameObject, true);

		gatchaSoundEffect.Play();
	}
	void Show04()
	{	
		NGUITools.SetActive(gatScene02_eff02.gameObject, true);
	}
	void Show05()
	{	
		NGUITools.SetActive(gatScene02_box.gameObject, false);
	}
	void Show06()
	{
		NGUITools.SetActive(gatScene02_eff01.gameObject, false);
		NGUITools.SetActive(gatScene02_eff02.gameObject, false);
	}

	void ShowEnd()
	{
		OnClick_Skip();
	}


	/// <summary>
	/// Reached from the skip button, from Close or from ShowEnd. CancelInvoke runs first, so an
	/// early skip stops the remaining intro steps and ShowEnd cannot repeat this.
	/// </summary>
	public void OnClick_Skip()
	{		
		CancelInvoke();

		gatchaSound.Stop();
		gatchaSoundEffect.Stop();

		SoundManager.instance.FadeInBgm();
		
		//----------------------------------------
		NGUITools.SetActive(btnSkip.gameObject, false);

		NGUITools.SetActive(sceneGatcha, false);
		NGUITools.SetActive(sceneResult.gameObject, true);
		
		NGUITools.SetActive(bgStart.gameObject, false);
		NGUITools.SetActive(bgEnd.gameObject, true);
		NGUITools.SetActive(bgBlack.gameObject, false);

		CheckTutorialFlow();

        // The block popup opened here is closed only in the OpenCards end callback.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);



		//----------------------------------------
		coroutineAct = StartCoroutine(OpenCards(
			()=>
			{                
				for (int i = 0; i < infos.Count; i++)
				{
					NGUITools.SetActive(newRewardChecks[i].gameObject, IsNewCard(i));
				}
                //----------------------------------------
                NGUITools.SetActive(btnRetry.gameObject, true);
                NGUITools.SetActive(btnClose.gameObject, true);

                PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
			}
		));
	}

	/// <summary>
	/// Deals the cards 0.4 seconds apart, new ones with their mark, label and sound, then shows
	/// each duplicate's bube amount 0.1 seconds apart. With 5 cards of which 2 are duplicates, the
	/// callback runs after about 5 × 0.4 + 2 × 0.1 = 2.2 seconds.
	/// </summary>
	System.Collections.IEnumerator OpenCards(Action onEndCallback)
	{
		//----------------------------------------		
		for (int i = 0; i < infos.Count; i++)
		{
			if (IsNewCard(i))
			{
				sfxNewRewards[i].Play(); 

				NGUITools.SetActive(newRewardMarks[i], true);

				newRewardLabels[i].text = Localization2.Get(IsSolvonor(i) ? "@UI_0044" : "@UI_0048");
				NGUITools.SetActive(newRewardLabels[i].gameObject, true);
			}
			else
			{				
				sfxCards[i].Play(); 

				NGUITools.SetActive(newRewardMarks[i], false);
			}

			NGUITools.SetActive(newRewardInfos[i].gameObject, true);
					
			yield return new WaitForSeconds(0.4f);
		}


		//----------------------------------------		
		for (int i = 0; i < infos.Count; i++)
		{
			if (!IsDupCard(i))
				continue;
			
			// The ### format adds no padding, so 30 bube shows as +30. This line runs only for
			// bube above zero.
			dupRewardBubeAmounts[i].text = string.Format("+{0:###}", infos[i].bube);

			NGUITools.SetActive(dupRewardInfos[i], IsDupCard(i));
			
			sfxDupRewards[i].Play(); 
			
			yield return new WaitForSeconds(0.1f);
		}

		onEndCallback();
	}

	/// <summary>
	/// Opens the car or pet inventory on the group of the rewarded item, built from reward.param. A
	/// reward of any other type opens nothing.
	/// </summary>
	void OnClick_OpenInven(int index)
	{
		DReward reward = infos[index];

		PanelInvenBase panel = null;
		int group = 0;

		if (reward.isCar)
		{
			panel = PopupControl.OpenPopup(TYPE_POPUP.invenSolvonor) as PanelInvenBase;

			DCar solvonor = new DCar(reward.param, true);
			group = solvonor.group;
		}
		else if (reward.isPet)
		{
			panel = PopupControl.OpenPopup(TYPE_POPUP.invenPet) as PanelInvenBase;

			DPet pet = new DPet(reward.param, true);
			group = pet.group;
		}

		if (panel != null)
		{
			// Open with PID
			panel.Init(group, reward.param, true);				
		}
	}


	/// <summary>
	/// The previous snapshot is destroyed first, so repeated shares keep only one texture alive.
	/// </summary>
	void OnClick_Share()
	{
		ClearSnapShot();
		snapShot = snapShotMaker.Make();

		ImageShareService.impl.Share(
			snapShot,
			string.Format(Localization2.Get("@AD_0144"), "????")
		);
	}	

	/// <summary>
	/// Stops the card coroutine and destroys the panel without firing the closing event, unlike
	/// Close.
	/// </summary>
	void OnClick_Retry()
	{
		if (coroutineAct != null)
		{                
			StopCoroutine(coroutineAct);
		}

		DestroyWithoutTween();
	}

	void OnClick_Gatcha()
	{
		Close();
	}





	/// <summary>
	/// A tutorial click opens the inventory for the first card.
	/// </summary>
	void OnClickGatchaTutorialResult(EUIEvent e)
	{
		OnClick_OpenInven(0);
	}





	protected virtual void AddUIEventListeners()
	{	
		G.ED.AddEventListener<EUIEvent>(
			SolvonorEventType.CLICK_GATCHA_TUTORIAL_RESULT_SOLVONOR, 
			OnClickGatchaTutorialResult
		);
	}

	/// <summary>
	/// Returns when G.ED is null, so destruction does not depend on it being present.
	/// </summary>
	protected virtual void RemoveUIEventListeners()
	{				
		if(G.ED == null)
		{
			return;
		}

		G.ED.RemoveEventListener<EUIEvent>(
			SolvonorEventType.CLICK_GATCHA_TUTORIAL_RESULT_SOLVONOR, 
			OnClickGatchaTutorialResult
		);
	}
}
