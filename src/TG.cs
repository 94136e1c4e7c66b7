/// <summary>
/// Stores tutorial progress as keys in UserStorage and decides which tutorial popup to open and
/// which features are unlocked. Each key is a prefix plus a number: "U:F" for flow tutorials, "U:S"
/// for stage tutorials and "U:R" for in-game tutorials. Unlock checks compare
/// G.ME.finalClearedStageId with fixed stage numbers, and the TUTO_POS values serve as those stage
/// numbers. OpenFlowTutorial filters a flow type by player state before passing it to
/// OpenFlowTutorial_Internal. That method and OpenStageTutorial open the popup only if no flag is
/// stored yet, then set the flag so the popup never repeats. Both close the normal block popup when
/// nothing is shown.
/// </summary>
public class TG
{
	public enum TUTO_FLOW
	{
		// Game Mode
		guideStageReadyStart = 1,
		guideGatcha = 2,
		guideGatchaOpen = 3,
		guideMySolvonor = 4,
		guideBooster1 = 5,
		guideGatchaPet = 6,
		guideGatchaPetOpen = 7,
		guideMyPet = 8,
		guideBooster2 = 9,
		guideBooster3 = 10,
		guideRaceModeSelect = 11,
		guideRaceReadyStart = 12,
		guideCrazyReadyStart = 13,
		guideRace5Played = 14,
		guideRace2Played = 15,
		guideCrazyPlayed = 16,
		guideStageReadyStart2 = 17,
		guideGatchaResultClose = 18,
		guideAdv4AfterGatcha = 19,
		guideStageReadyStart3 = 20,
		guideSolvonorCollection = 21,
		guideCupetCollection = 22
	}

	/// <summary>
	/// Values are stage numbers compared with finalClearedStageId, not sequential ids. For example,
	/// openRace = 15 means race content appears once stage 15 is the final cleared stage.
	/// </summary>
	public enum TUTO_POS
	{
		openAdventure = 1,
		clearAdv2 = 2,
		openHome = 3,
		openPetTicket = 6,
		openChapter = 10,
		openRace = 15,
		openCrazy = 25,
		openBooster1 = 4,
		openBooster2 = 8,
		openBooster3 = 14,
		openRaceSilver = 20,
		openRaceGold = 30,
		openReviewInduction = 12,
		openBoosterAd = 17,
	}

	// flow tuto
	public static void SetTutorialFlag_Flow( TUTO_FLOW type )
	{
		// Example: guideBooster1 (5) stores the key "U:F5".
		UserStorage.SetKey_Tutorial( string.Format( "U:F{0}", ( int )type ) );
	}

	public static bool HasTutorialFlag_Flow( TUTO_FLOW type )
	{
		return UserStorage.HasKey_Tutorial( string.Format( "U:F{0}", ( int )type ) );
	}

	public static void SetTutorialFlag_Stage( int type )
	{
		UserStorage.SetKey_Tutorial( string.Format( "U:S{0}", type ) );
	}

	public static bool HasTutorialFlag_Stage( int type )
	{
		return UserStorage.HasKey_Tutorial( string.Format( "U:S{0}", type ) );
	}

	public static void SetTutorialFlag_Game( TUTO_FLOW type )
	{
		// Uses the same enum as the flow flags but a separate "U:R" key, so setting the flow flag
		// for a type does not set its game flag.
		UserStorage.SetKey_Tutorial( string.Format( "U:R{0}", ( int )type ) );
	}

	public static bool HasTutorialFlag_Game( TUTO_FLOW type )
	{
		return UserStorage.HasKey_Tutorial( string.Format( "U:R{0}", ( int )type ) );
	}

	public static bool IsInGameTutorial()
	{
		bool type = false;

		// True for stages 1 to 8, 10, 11, 13, 15 and 17; stage 9, for example, returns false.
		switch( G.stageId )
		{
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 10:
		case 11:
		case 13:
		case 15:
		case 17:
			type = true;
			break;
		}

		return type;
	}

	public static bool IsLocked( LOCK_NAV type )
	{
		switch( type )
		{
		case LOCK_NAV.Adventure:
			return false;

		case LOCK_NAV.Home:
			// Home is never locked on a review version. Otherwise it unlocks once stage 3 is
			// cleared.
			return G.ME.finalClearedStageId < 3 && !GSStatus.impl.IsReviewVersion();

		case LOCK_NAV.Crazy:
			return G.ME.finalClearedStageId < 25;

		case LOCK_NAV.Race:
			return G.ME.finalClearedStageId < 15;

		case LOCK_NAV.RaceBronze:
			return G.ME.finalClearedStageId < 15;

		case LOCK_NAV.RaceSilver:
			return G.ME.finalClearedStageId < 20;

		case LOCK_NAV.RaceGold:
			return G.ME.finalClearedStageId < 30;
		}

		// Any navigation value not listed above counts as locked.
		return true;
	}

	public static bool IsLocked( TYPE_BOOST type )
	{
		// Example: with finalClearedStageId 14, Booster3 is unlocked (14 < 14 is false) while Race
		// stays locked (14 < 15).
		if( type == TYPE_BOOST.Booster1 )
			return G.ME.finalClearedStageId < 4;
		else if( type == TYPE_BOOST.Booster2 )
			return G.ME.finalClearedStageId < 8;
		else if( type == TYPE_BOOST.Booster3 )
			return G.ME.finalClearedStageId < 14;

		return true;
	}

	public static bool IsOpenedHome()
	{
		// Needs more than one car as well as stage 3, so this can be false while IsLocked(Home) is
		// already false.
		return G.ME.finalClearedStageId >= 3 && G.ME.carCount > 1;
	}

	public static bool IsOpenedRace()
	{
		return G.ME.finalClearedStageId >= 15 && G.ME.carCount > 1;
	}

	public static void OpenFlowTutorial( TUTO_FLOW type )
	{
		var stageId	 = G.ME.finalClearedStageId;
		// advStage is one less than the lobby's current adventure stage id, so it equals the final
		// cleared stage when the next stage is the one selected.
		var advStage = G.LOBBY_ADV.stage.id - 1;

		// Each flow type opens only under its own condition. When no branch matches, nothing opens
		// and the block popup is left as it is.
		if( type == TUTO_FLOW.guideStageReadyStart && stageId == ( int )TUTO_POS.openAdventure )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideStageReadyStart2 && stageId == ( int )TUTO_POS.clearAdv2 )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideGatchaResultClose && stageId == ( int )TUTO_POS.openHome )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideAdv4AfterGatcha && stageId == ( int )TUTO_POS.openHome )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideStageReadyStart3 && stageId == ( int )TUTO_POS.openHome )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideGatcha )
		{
			// Opens on the first car ticket while the player has one car, or on any held ticket
			// once stage 3 is the final cleared stage.
			if( G.ME.carCount == 1 && G.ME.GetItemCount( TYPE_REWARD.carGatchaTicket ) > 0 )
			{
				OpenFlowTutorial_Internal( type );
			}
			else if( G.ME.GetItemCount( TYPE_REWARD.carGatchaTicket ) > 0 && stageId == ( int )TUTO_POS.openHome )
			{
				OpenFlowTutorial_Internal( type );
			}
		}
		else if( type == TUTO_FLOW.guideGatchaOpen && G.ME.carCount == 2 )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideMySolvonor && G.ME.carCount == 2 )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideBooster1 && advStage == ( int )TUTO_POS.openBooster1 && stageId == ( int )TUTO_POS.openBooster1 )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideGatchaPet && stageId == ( int )TUTO_POS.openPetTicket )
		{
			if( G.ME.petCount == 1 && G.ME.GetItemCount( TYPE_REWARD.petGatchaTicket ) > 0 )
			{
				OpenFlowTutorial_Internal( type );
			}
			else if( G.ME.GetItemCount( TYPE_REWARD.petGatchaTicket ) > 0 && stageId == ( int )TUTO_POS.openPetTicket )
			{
				OpenFlowTutorial_Internal( type );
			}
		}
		else if( type == TUTO_FLOW.guideGatchaPetOpen && G.ME.petCount == 2 )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideMyPet && G.ME.petCount == 2 )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideBooster2 && advStage == ( int )TUTO_POS.openBooster2 && stageId == ( int )TUTO_POS.openBooster2 )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideBooster3 && advStage == ( int )TUTO_POS.openBooster3 && stageId == ( int )TUTO_POS.openBooster3 )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideRaceModeSelect && stageId == ( int )TUTO_POS.openRace )
		{
			OpenFlowTutorial_Internal( type );
		}
		else if( type == TUTO_FLOW.guideRaceReadyStart && stageId == ( int )TUTO_POS.openRace )
		{
			// Race and crazy ready guides need a battery of that mode, because the guide walks
			// into starting a game.
			if( G.BATTERY.GetCount( TYPE_BATTERY.race ) > 0 )
			{
				OpenFlowTutorial_Internal( type );
			}
		}
		else if( type == TUTO_FLOW.guideCrazyReadyStart && stageId == ( int )TUTO_POS.openCrazy )
		{
			if( G.BATTERY.GetCount( TYPE_BATTERY.crazy ) > 0 )
			{
				OpenFlowTutorial_Internal( type );
			}
		}
		else if( type == TUTO_FLOW.guideSolvonorCollection )
		{
			// Shows the collection guide only while the in-game guideMySolvonor flag is not set.
			if( !HasTutorialFlag_Game( TUTO_FLOW.guideMySolvonor ) )
			{
				OpenFlowTutorial_Internal( type );
			}
		}
		else if( type == TUTO_FLOW.guideCupetCollection )
		{
			if( !HasTutorialFlag_Game( TUTO_FLOW.guideMyPet ) )
			{
				OpenFlowTutorial_Internal( type );
			}
		}
	}

	static void OpenFlowTutorial_Internal( TUTO_FLOW type )
	{
		if( HasTutorialFlag_Flow( type ) == false )
		{
			if( CDSettings.config.disableFlowTutorial == false )
			{
				// The panel path carries the enum value padded to four digits; guideBooster2 (9)
				// loads "PanelUITutoFlow_0009".
				var popup = PopupControl.CreatePopup( TYPE_POPUP.lobbyTutorial, string.Format( "Scene/Panels/Tutorial/PanelUITutoFlow_{0:0000}", ( int )type ), false );

				if( popup != null )
				{
					// The flag is stored only once the popup exists, so a failed creation lets the
					// tutorial try again on a later call.
					SetTutorialFlag_Flow( type );

					G.openStageReadyPopup	= false;
					G.openCrazyReadyPopup	= false;
					G.openReadyPopupRace2	= false;
					G.openReadyPopupRace5	= false;

					AnalyticService.impl.TrackUIFlowTutorial( ( int )type );
				}
				else
				{
					PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
				}
			}
			else
			{
				// With flow tutorials disabled, the type is marked as seen without being shown, so
				// it is not offered again even if the setting changes.
				SetTutorialFlag_Flow( type );
				PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
			}
		}
		else
		{
			PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
		}
	}

	// stage tuto
	public static bool OpenStageTutorial( int stageno, System.Action onEnd = null )
	{
		// r is true when a mapped stage tutorial had not been seen yet, even if tutorials are
		// disabled or the popup could not be created.
		bool r = false;
		int tutoNo = 0;

		// Maps a stage number to a tutorial number; for example, stage 15 becomes tutorial 3,
		// whose flag key is "U:S3".
		if( stageno == ( int )TUTO_POS.openAdventure )
		{
			tutoNo = 1;
		}
		else if( stageno == ( int )TUTO_POS.openHome )
		{
			tutoNo = 2;
		}
		else if( stageno == ( int )TUTO_POS.openRace )
		{
			tutoNo = 3;
		}
		else if( stageno == ( int )TUTO_POS.openCrazy )
		{
			tutoNo = 4;
		}
		else if( stageno == ( int )TUTO_POS.openPetTicket )
		{
			tutoNo = 5;
		}
		else if( stageno == ( int )TUTO_POS.openChapter )
		{
			tutoNo = 6;
		}
		else if( stageno == ( int )TUTO_POS.clearAdv2 )
		{
			tutoNo = 7;
		}

		if( tutoNo > 0 )
		{
			if( !HasTutorialFlag_Stage( tutoNo ) )
			{
				r = true;

				if( !CDSettings.config.disableStageTutorial )
				{
					// Tutorial 3 loads "PanelUITutoStage_0003". A created popup that is not a
					// PanelGameTutorial is treated as a failure.
					var ret = PopupControl.CreatePopup( TYPE_POPUP.lobbyTutorial, string.Format( "Scene/Panels/Tutorial/PanelUITutoStage_{0:0000}", tutoNo ), false ) as PanelGameTutorial;

					if( ret != null )
					{
						SetTutorialFlag_Stage( tutoNo );

						G.openStageReadyPopup	= false;
						G.openCrazyReadyPopup	= false;
						G.openReadyPopupRace2	= false;
						G.openReadyPopupRace5	= false;

						if( onEnd != null )
						{
							// On success the panel takes onEnd for when it finishes; every other
							// path calls onEnd right away.
							ret.SetEndCallback( onEnd );
						}

						AnalyticService.impl.TrackUIStageTutorial( stageno );
					}
					else
					{
						PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
						if( onEnd != null ) onEnd();
					}
				}
				else
				{
					SetTutorialFlag_Stage( tutoNo );
					PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
					if( onEnd != null ) onEnd();
				}
			}
			else
			{
				PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
				if( onEnd != null ) onEnd();
			}
		}
		else
		{
			// An unmapped stage runs onEnd right away but does not close the block popup.
			if( onEnd != null ) onEnd();
		}

		return r;
	}

}
