/*
 * Creates a ghost car for each lobby ghost user that has recorded data, places it at that user's
 * start slot, and keeps the ghosts together with the player's car in userCars. Init must run
 * first, because it sets ghosts and userCars. After that, isLoaded waits for the ghosts to load,
 * and the race start, show, hide and destroy calls go to each ghost.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostManager : MonoBehaviour
{
	// cache
	private GameModeBase ctlGame;
	[System.NonSerialized] public CarGhost[] ghosts;
	// status
	private bool	dataLoaded;
	[System.NonSerialized] public System.Collections.Generic.List<CarControl> userCars;	// multi

	//---------------------------------------------------------------------------------------------
	// main
	//---------------------------------------------------------------------------------------------
	public void Init ( GameModeBase _ctlGame, string _roadPath )
	{
		ctlGame = _ctlGame;
	
		// With no player car, userCars holds only ghosts, and this flag is passed on to
		// GetStartPosition.
		bool isFree = ( ctlGame.ctlCar == null );
		userCars = new List<CarControl>();
		if( !isFree ) userCars.Add( ctlGame.ctlCar );

		List<CarGhost> tmpCar = new List<CarGhost>();
		int num = G.LOBBY_RAC.stage.ghostUsers.Count;
		for ( int i=0; i<num; i++ )
		{
			// Skipped users still advance i, so start slot, layer and ghostIdx follow the user's
			// place in the lobby list, not the count of ghosts created.
			if ( G.LOBBY_RAC.stage.ghostUsers[i].ghostData.Count == 0 )
				continue;

			// create ghost
			DUser user = G.LOBBY_RAC.stage.ghostUsers[i];
			GameObject go = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetCarModel(user.carMid, TYPE_CP_MODEL.ghost), AssetBundleSettings.instance.GetCarBundleName(user.carMid));
			go.transform.position = ctlGame.mgrTrack.GetStartPosition(i, isFree);
			go.transform.rotation = Quaternion.identity;
			// Layers cycle through eight names, e.g. i = 9 gives CarGhost2.
			go.layer = LayerMask.NameToLayer("CarGhost"+((i%8)+1));

			// component setting
			CarGhost comp = go.GetComponent<CarGhost>();
			comp.ghostIdx = i+1;
			comp.Init( ctlGame, ctlGame.mgrTrack.startSignTransform, user );
			comp.compTransform.position = ctlGame.mgrTrack.GetStartPosition(i, isFree);
			comp.SetHistory( G.LOBBY_RAC.stage.ghostUsers[i].ghostData );
			
			// add
			tmpCar.Add (comp);
			userCars.Add( comp );
		}
		
		// An empty array instead of null lets the Length loops below run without a null check.
		if ( !tmpCar.IsNullOrEmpty() )
			this.ghosts = tmpCar.ToArray();
		else
			this.ghosts = new CarGhost[0];
		
		dataLoaded = true;
	}
	public void CreateRoadPathManager(string _roadPath)
	{
		for( int i=0; i<userCars.Count; i++ )
			userCars[i].CreateRoadPathManager(_roadPath);
	}
	/// <summary>
	/// False until Init completes, true with no ghosts, otherwise true only once every ghost
	/// reports loaded.
	/// </summary>
	public bool isLoaded { get {
		if ( dataLoaded == false ) 
			return false;
		if ( ghosts.IsNullOrEmpty() ) 
			return true;
		for ( int i=0; i<ghosts.Length; i++ )
		{
			if ( ghosts[i].isLoaded == false ) 
				return false;
		}
		return true;
	} }
	public int finished { get {
		int count = 0;
		for ( int i=0; i<ghosts.Length; i++ )
		{
			if ( ghosts[i].isFinish )
				count ++;
		}
		return count;
	} }
	public void ShowAllGhost()
	{
		for ( int i=0; i<ghosts.Length; i++ )
			ghosts[i].Show();
	}
	public void HideAllGhost()
	{
		for ( int i=0; i<ghosts.Length; i++ )
			ghosts[i].Hide();
	}
	public void DestroyAllGhost()
	{
		for ( int i=0; i<ghosts.Length; i++ )
			ghosts[i].Destroy();
	}
	public void StartRace( string _roadPath, TYPE_GAME_MODE _gameMode )
	{
		if ( ghosts.IsNullOrEmpty() )
			return;
		
		for ( int i=0; i<ghosts.Length; i++ )
		{
			ghosts[i].StartRace( _roadPath, _gameMode );
		}
	}
}
