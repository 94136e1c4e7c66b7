/*
 * Builds and queries the runtime state of one loaded race track. Init must run first: it scans the
 * scene by tag and component type for road heights, map tiles, signs, pickable items, moving
 * blocks, obstacles and bosses. It marks which moving parts are targets of a trigger sign so they
 * do not auto-start, and creates pools for projectiles, coins and item shadows. StartRace then
 * starts the auto-start parts. During play the item and obstacle lists are pruned of destroyed
 * entries before use, and obstacles near a point, or all spawned ones, can be turned into items
 * with ground shadows.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackManager {

	GameModeBase ctlGame;
	GameObject track;
	StageSetting setting;

	/// <summary>
	/// Falling threshold, set in Init to the lowest y of any road or moving object minus 2, and
	/// read by IsFalling and yMin.
	/// </summary>
	float deadPos;
	/// <summary>
	/// Used as a set of rounded positions of objects tagged map; only the keys matter, since every
	/// value stored is true.
	/// </summary>
	Dictionary <Vector3, bool> mapTiles;

	SignStart startSign;
	SignEnd endSign;

	List <SignCheck> signCheckList;
	List <SignBase> signList;
	List <MovingBlock> movingList;
	List <ItemCoin> coinList;
	List <ItemScore> scoreList;
	List <ItemBattery> batteryList;
	List <FieldItemBase> itemList;
	List <ObstacleControl> obsControlList;
	List <Obstacle> obsMovingList;
	List <Obstacle> obsTargetList;
	List <Obstacle> obsSpawnedList;
	ParticleTimer[] particleList;

	List <SignTurn> signTurnList;
	List <SignTutorial2> signTutorialList;

	GameObject coin;
	GameObject bigCoin;

	/// <summary>
	/// Maps each direct child tagged moving under a _Moving slot to its MovingBlock, so a downward
	/// raycast hit can be resolved to the block carrying it.
	/// </summary>
	Dictionary <Transform, MovingBlock> movingBlockInfos = new Dictionary<Transform, MovingBlock>();
	/// <summary>
	/// Shadow prefabs keyed 1 to 4 by height band, filled by InitShadowPool and spawned by
	/// CreateItemShadow; bigItemShadows below is the same for big items.
	/// </summary>
	Dictionary <int, GameObject> itemShadows = new Dictionary<int, GameObject>();
	Dictionary <int, GameObject> bigItemShadows = new Dictionary<int, GameObject>();
	/// <summary>
	/// Tutorial sign groups hidden by SetDeactiveTutorialSign, kept until SetActiveTutorialSign
	/// shows them again and clears the list.
	/// </summary>
	List <int> signTutorialGroups = new List<int>();


	public TrackManager (GameModeBase _ctlGame){
		ctlGame = _ctlGame;
	}

	/// <summary>
	/// Filled in Init from obstacles that carry a BossControl, and null until Init runs.
	/// </summary>
	public List <BossControl> bossControlList{ get; private set; }
	
	/// <summary>
	/// Must be called before any member that reads the lists. The tag and type searches below cover
	/// the whole scene, not only _track.
	/// </summary>
	public void Init (GameObject _track){

		track = _track;
		setting = track.GetComponent <StageSetting>();
		setting.CreateWeatherEffect();

		// Starts huge so any road lowers it; roads at y 0 and -3 give a threshold of -5. With no
		// road or moving objects it stays at 9999997, so every transform counts as falling.
		deadPos = 9999999f;
		GameObject[] roadList = GameObject.FindGameObjectsWithTag("road").Concat(GameObject.FindGameObjectsWithTag("moving"));
		foreach(GameObject _road in roadList){
			Transform tf = _road.GetComponent<Transform>();
			deadPos = Mathf.Min (deadPos, tf.position.y);
		}
		deadPos -= 2f;

		mapTiles = new Dictionary <Vector3, bool>();
		GameObject[] mapList = GameObject.FindGameObjectsWithTag("map");
		foreach(GameObject _map in mapList){
			Transform tf = _map.GetComponent<Transform>();
			// Rounded with ToRound so IsLocatedOnRoad can look up a car position rounded the same
			// way; tiles sharing a rounded position collapse into one key.
			mapTiles[tf.position.ToRound()] = true;
		}

		CreateSign();

		signCheckList = new List <SignCheck>(GameObject.FindObjectsOfType<SignCheck>());
		signList = new List <SignBase>(GameObject.FindObjectsOfType<SignBase>());
		coinList = new List <ItemCoin>();
		GameObject[] coinArray = GameObject.FindGameObjectsWithTag("coin");
		foreach(GameObject o in coinArray){
			coinList.Add(o.GetComponent <ItemCoin>());
		}
		scoreList = new List <ItemScore>();
		GameObject[] scoreArray = GameObject.FindGameObjectsWithTag("score");
		foreach(GameObject o in scoreArray){
			scoreList.Add(o.GetComponent <ItemScore>());
		}
		batteryList = new List <ItemBattery>();
		GameObject[] batteryArray = GameObject.FindGameObjectsWithTag("battery");
		foreach(GameObject o in batteryArray){
			batteryList.Add(o.GetComponent <ItemBattery>());
		}
		itemList = new List <FieldItemBase>();
		GameObject[] itemArray = GameObject.FindGameObjectsWithTag("field_item");
		foreach(GameObject o in itemArray){
			itemList.Add(o.GetComponent <FieldItemBase>());
		}

		// Collects every ObstacleControl, Obstacle and MovingBlock named as a target of a
		// SignTriggerStart, so the loops below can mark them as not auto-starting.
		List <MovingBlock> triggerMovingList = new List <MovingBlock>();
		List <ObstacleControl> triggerControlList = new List <ObstacleControl>();
		List <Obstacle> triggerMovingListForObs = new List <Obstacle>();
		GameObject[] signList0 = GameObject.FindGameObjectsWithTag("sign");
		foreach (GameObject _sign in signList0) {
			SignTriggerStart signTrigger = _sign.GetComponent <SignTriggerStart>();
			if (signTrigger != null){ 
				foreach (GameObject _target in signTrigger.targetList) {
					ObstacleControl control = _target.GetComponent <ObstacleControl>();
					if (control != null) {
						triggerControlList.Add(control);
					}
					Obstacle obs = _target.GetComponent <Obstacle>();
					if (obs != null) {
						triggerMovingListForObs.Add(obs);
					}
					MovingBlock move = _target.GetComponent<MovingBlock>();
					if (move != null) {
						triggerMovingList.Add(move);
					}
				}
			}
		}

		movingList = new List <MovingBlock>();
		GameObject[] movingArray = GameObject.FindGameObjectsWithTag("moving_holder");
		foreach(GameObject o in movingArray){
			MovingBlock blocks = o.GetComponent <MovingBlock>();
			if (blocks != null) {
				blocks.Init(ctlGame);
				// A block that is a trigger target gets autoStart false and stays out of
				// movingList, so StartRace skips it; Init is still called on every block either
				// way.
				blocks.autoStart = triggerMovingList.IndexOf(blocks) > -1 ? false : true;
				if (blocks.autoStart) {
					movingList.Add(blocks);
				}
			}
		}

		InitMovingBlockInfos();

		bossControlList = new List<BossControl>();
		obsControlList = new List <ObstacleControl>();
		obsMovingList = new List <Obstacle>(); 
		obsTargetList = new List <Obstacle>();
		GameObject[] obstacleList = GameObject.FindGameObjectsWithTag("obstacle");
		foreach(GameObject o in obstacleList) {

			// The boss, control and obstacle checks are independent, so one object can land in
			// several lists.
			if (o.GetComponent<BossControl>() != null) {
				bossControlList.Add(o.GetComponent<BossControl>());
			}
				
			if (o.GetComponent <ObstacleControl>() != null) {
				ObstacleControl obstacleControl = o.GetComponent<ObstacleControl>();
				obstacleControl.autoStart = triggerControlList.IndexOf(obstacleControl) > -1 ? false : true;
				if(obstacleControl.autoStart) {
					obsControlList.Add(obstacleControl);
				}
			}

			if (o.GetComponent <Obstacle>() != null) {
				Obstacle obstacle = o.GetComponent<Obstacle>();
				obstacle.movingAutoStart = triggerMovingListForObs.IndexOf(obstacle) > -1 ? false : true;
				// obsMovingList keeps only movable obstacles that are not trigger targets, while
				// obsTargetList keeps every bullet target whether triggered or not.
				if (obstacle.isMoveable && obstacle.movingAutoStart) {
					obsMovingList.Add(obstacle);
				}

				if (obstacle.isBulletTarget) {
					obsTargetList.Add(obstacle);
				}
			}
		}

		obsSpawnedList = new List<Obstacle>();
		particleList = GameObject.FindObjectsOfType<ParticleTimer>();
		signTurnList = new List<SignTurn>();
		signTutorialList = new List<SignTutorial2>(GameObject.FindObjectsOfType<SignTutorial2>());

		// Projectile prefabs are deduplicated by name, so obstacles sharing a projectile share one
		// pool.
		Dictionary <string, GameObject> projectileList = new Dictionary<string, GameObject>();
		Dictionary <string, int> projectileCountList = new Dictionary<string, int>();

		List <ObstacleControl> obstacleParents = new List<ObstacleControl>();
		foreach (GameObject _obstacle in obstacleList) {
			ObstacleControl parent = _obstacle.GetComponent<ObstacleControl>();
			if (parent != null && parent.projectile != null) {

				if (!projectileList.Has(parent.projectile.name)) {
					projectileList[parent.projectile.name] = parent.projectile;
					// This pass never raises these counts, so each obstacle projectile pool is
					// created with the 0 stored here.
					projectileCountList[parent.projectile.name] = 0;
				}

				obstacleParents.Add(parent);
			}			
		}

		// Pools are created before InitPool so each obstacle is handed a prefab whose pool already
		// exists.
		if (obstacleParents.Count > 0) {

			foreach (var pair in projectileCountList){
				projectileList[pair.Key].CreatePool(pair.Value);
			}

			foreach (ObstacleControl _obs in obstacleParents) {
				_obs.InitPool(projectileList[_obs.projectile.name]);
			}
		}

		projectileList.Clear();
		projectileList = null;
		projectileCountList.Clear();
		projectileCountList = null;
		obstacleParents.Clear();
		obstacleParents = null;

		Dictionary <string, GameObject> projectileList2 = new Dictionary<string, GameObject>();
		Dictionary <string, int> projectileCountList2 = new Dictionary<string, int>();
		List<BossControl> bossParents = new List<BossControl>();
		foreach (BossControl _boss in bossControlList) {
			if (_boss.projectile != null) {

				if (!projectileList2.Has(_boss.projectile.name)) {
					projectileList2[_boss.projectile.name] = _boss.projectile;
					projectileCountList2[_boss.projectile.name] = 0;
				}

				// Pool size per projectile name is the largest limit among the bosses using it,
				// with a limit of 0 or less counting as 20; bosses with limits 5 and 0 give a pool
				// of 20.
				projectileCountList2[_boss.projectile.name] = Mathf.Max (projectileCountList2[_boss.projectile.name], _boss.projectileLimit > 0 ? _boss.projectileLimit : 20);
				bossParents.Add(_boss);
			}
		}

		if (bossParents.Count > 0) {

			foreach (var pair in projectileCountList2){
				projectileList2[pair.Key].CreatePool(pair.Value);
			}

			foreach (BossControl _boss in bossParents) {
				_boss.InitPool(projectileList2[_boss.projectile.name]);
			}
		}

		projectileList2.Clear();
		projectileList2 = null;
		projectileCountList2.Clear();
		projectileCountList2 = null;
		bossParents.Clear();
		bossParents = null;
		// CreateItem and CreateItemShadow spawn from the coin and shadow pools created here.
		InitCoinPool();
		InitShadowPool();
	}

	/// <summary>
	/// Loads the coin and big coin prefabs and pools them with sizes from the game rules; these are
	/// the only two item types CreateItem spawns from a pool.
	/// </summary>
	void InitCoinPool(){

		coin = ResourceAssetService.Load <GameObject>(PrefabUtil.GetFieldItem(TYPE_ITEM.coin));
		bigCoin = ResourceAssetService.Load <GameObject>(PrefabUtil.GetFieldItem(TYPE_ITEM.coinBig));

		coin.CreatePool(Game.gameRule.coinPoolSize);
		bigCoin.CreatePool(Game.gameRule.bigCoinPoolSize);
	}

	/// <summary>
	/// Loads a small and a big shadow prefab for each key 1 to 4, matching the bands chosen in
	/// CreateItemShadow; only the first small shadow takes its own pool size.
	/// </summary>
	void InitShadowPool(){

		int[] array = new int[4]{1,2,3,4};
		int _size = Game.gameRule.itemShadowPoolSize;
		int _sizeFirst = Game.gameRule.itemShadow1PoolSize;
		GameObject _obj = null;
		GameObject _obj2 = null;

		for (int i = 0; i < array.Length; i++) {
			_obj = ResourceAssetService.Load <GameObject>(PrefabUtil.GetItemShadow(array[i]));
			_obj2 = ResourceAssetService.Load <GameObject>(PrefabUtil.GetItemShadowBig(array[i]));
			_obj.CreatePool(i == 0 ? _sizeFirst : _size);
			_obj2.CreatePool(_size);
			itemShadows.Add(array[i], _obj);
			bigItemShadows.Add(array[i], _obj2);
		}
	}

	/// <summary>
	/// Reads the _Moving child of a StageSetting found by a scene-wide search rather than from
	/// Init's track; without that child the map stays empty and GetMovingFloor returns null.
	/// </summary>
	void InitMovingBlockInfos(){

		Transform BASE_TRACK = Object.FindObjectOfType<StageSetting>().transform;		
		Transform MOVING = BASE_TRACK.Find ("_Moving");
		if (null == MOVING) {
			return;
		}

		int slotCount = MOVING.childCount;
		MovingBlock block = null;
		Transform block_transform = null;
		
		for (int i=0; i < slotCount; i++) 
		{	
			block = MOVING.GetChild(i).GetComponent<MovingBlock>();
			if (null == block) 
			{
				continue;
			}

			int childcount = block.transform.childCount;

			for (int j=0; j < childcount; j++) 
			{
				block_transform = block.transform.GetChild(j);
				// Only direct children of each block are checked, so deeper descendants are never
				// registered.
				if ("moving" == block_transform.tag)
				{
					movingBlockInfos.Add(block_transform, block);
				}
			}
		}
	}

	public void UpdateWeather(){
		setting.UpdateWeather();
	}
	
	public void ShowTrack(){
		track.SetActive(true);
	}

	public void HideTrack(){
		track.SetActive(false);
	}

	public void DestroyTrack(){
		GameObject.Destroy(track);
	}

	/// <summary>
	/// Starts only what Init marked as auto-start: trigger targets were left out of movingList,
	/// obsControlList and obsMovingList. Every boss is started, and every ParticleTimer whose
	/// autoStart is set.
	/// </summary>
	public void StartRace(){

		for (int i=0; i < movingList.Count; i++) {
			movingList[i].LazyStart();
		}

		for (int i=0; i < bossControlList.Count; i++) {
			bossControlList[i].LazyStart();
		}

		for (int i=0; i < obsControlList.Count; i++) {
			obsControlList[i].LazyStart();
		}

		for (int i=0; i < obsMovingList.Count; i++) {
			obsMovingList[i].LazyStart();
		}

		foreach (ParticleTimer _particle in particleList) {
			if (_particle.autoStart) {
				_particle.LazyStart();
			}
		}
	}

	/// <summary>
	/// Registers a spawned obstacle so the spawned-list branch of ReplaceObs2Item can convert it;
	/// ignored before Init, for non-bullet targets and for duplicates.
	/// </summary>
	public void AddObsTarget(Obstacle _obs){

		if (obsSpawnedList == null) {
			return;
		}

		if (_obs.isBulletTarget && obsSpawnedList.IndexOf(_obs) == -1) {
			obsSpawnedList.Add(_obs);
		}
	}

	public void RemoveObsTarget(Obstacle _obs){

		// Since AddObsTarget skips duplicates, removing the first match removes the only one.
		int index = obsSpawnedList.IndexOf(_obs);
		if (index > -1) {
			obsSpawnedList.RemoveAt(index);
		}
	}

	/// <summary>
	/// Needs a SignStart in the scene. When no SignEnd exists, one is loaded under the start sign's
	/// parent with its position and rotation, then hidden until ReplaceStartSignToEndSign shows it.
	/// </summary>
	void CreateSign(){

		startSign = Object.FindObjectOfType<SignStart>();
		startSign.ctlGame = ctlGame;

		endSign = Object.FindObjectOfType<SignEnd>();
		
		if (null == endSign) {

			string path = "GameKit/Signs/P_Sign_00_EndPoint";
			// A start sign whose name ends in _R gets the _R end sign variant; Substring needs a
			// name of at least two characters.
			if (startSign.name.Substring(startSign.name.Length - 2) == "_R") {
				path += "_R";
			}

			GameObject prefab = ResourceAssetService.CreateGameObject (startSign.transform.parent, path);
			prefab.transform.position = startSign.transform.position;
			prefab.transform.rotation = startSign.transform.rotation;
			endSign = prefab.GetComponent<SignEnd>();
			endSign.UpdateDirection();
			endSign.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Iterates backwards so RemoveAt does not skip the next element. Coins are also dropped when
	/// their object is inactive; the other lists drop only destroyed entries.
	/// </summary>
	void CheckRemoved(){

		for (int i = coinList.Count - 1; i > -1; i--) {
			if (null == coinList[i] || !coinList[i].gameObject.activeSelf) {
				coinList.RemoveAt(i);
			}
		}

		for (int i = scoreList.Count - 1; i > -1; i--) {
			if (scoreList[i] == null) {
				scoreList.RemoveAt(i);
			}
		}

		for (int i = batteryList.Count - 1; i > -1; i--) {
			if (batteryList[i] == null) {
				batteryList.RemoveAt(i);
			}
		}

		for (int i = itemList.Count - 1; i > -1; i--) {
			if (itemList[i] == null) {
				itemList.RemoveAt(i);
			}
		}

		for (int i = obsTargetList.Count - 1; i > -1; i--) {
			if (obsTargetList[i] == null) {
				obsTargetList.RemoveAt(i);
			}
		}

		for (int i = obsSpawnedList.Count - 1; i > -1; i--) {
			if (obsSpawnedList[i] == null) {
				obsSpawnedList.RemoveAt(i);
			}
		}
	}

	public Transform baseTransform{ 
		get { return track.transform; } 
	}

	public CubiDoor startDoor{ 
		get { return startSign.door; } 
	}
	
	public CubiDoor endDoor{ 
		get { return endSign.door; } 
	}
	
	public Transform slotCamPos{ 
		get { return endSign.slotCamPos; } 
	}
	
	/// <summary>
	/// In replay, index 0 is the start sign itself and index n reads otherPosList[n-1], so replay
	/// index 2 reads otherPosList[1]; otherwise index n reads otherPosList[n]. An out-of-range
	/// index is logged, and the array access after it still throws.
	/// </summary>
	public Vector3 GetStartPosition (int _idx, bool _isReplay){

		int targetIndex = _idx;

		if (_isReplay) {
			if (_idx == 0) {
				return startSign.transform.position;
			} else {
				targetIndex = _idx - 1;
			}
		}

		if (targetIndex >= startSign.otherPosList.Length) {
			UnityEngine.Debug.LogError (string.Format ("GetStartPosition:: replay={0} , idx={1} , length={2}", _isReplay, targetIndex, startSign.otherPosList.Length));
		}
		return startSign.otherPosList [targetIndex].position;
	}

	public Transform startSignTransform {
		get { return startSign.transform; }
	}

	public Transform endSignTransform {
		get { return endSign.transform; }
	}

	/// <summary>
	/// Falls back to the start sign when there is no end sign.
	/// </summary>
	public Transform finishSignTransform {
		get{ return endSign != null ? endSign.transform : startSign.transform; }
	}

	/// <summary>
	/// Returns the first boss found in Init; throws when the track has none.
	/// </summary>
	public BossControl boss{
		get { return bossControlList[0]; }
	}

	public float yMin{ 
		get { return deadPos; } 
	}

	/// <summary>
	/// Any track with an end sign counts as one lap; otherwise the stage setting's lap count is
	/// used.
	/// </summary>
	public int lapCount{ 
		get { return endSign != null ? 1 : setting.lapCount; } 
	}

	public TYPE_WEATHER weather{ 
		get { return setting.weather; } 
	}

	public List <SignTurn> greatSigns {
		get { return signTurnList; }
	}

	/// <summary>
	/// Strictly below the threshold, so a transform exactly at deadPos is not falling.
	/// </summary>
	public bool IsFalling(Transform _tf){
		return _tf.position.y < deadPos;
	}

	/// <summary>
	/// Returns false only when no sign is triggered, the car is grounded, a floor-layer ray from
	/// Constants.VEC_UP_0d1 above the transform hits within 0.3, and the rounded position is a map
	/// tile; every other case counts as on the road.
	/// </summary>
	public bool IsLocatedOnRoad(Transform _tf, bool _isGrounded){

		RaycastHit hit;
		if (Game.triggeredSign == null && _isGrounded && Physics.Raycast(_tf.position + Constants.VEC_UP_0d1, Vector3.down, out hit, 0.3f, Constants.LAYER_FLOOR)) {
			Vector3 pos = _tf.position;
			if (mapTiles.Has(pos.ToRound())) {
				return false;
			}
		}

		
		return true;
	}

	/// <summary>
	/// Casts down from the two side points in order, on all layers; the first hit that is a
	/// registered moving child returns its block. _sidePos needs at least two entries.
	/// </summary>
	public MovingBlock GetMovingFloor(Transform _tf, bool _isGrounded, Vector3[] _sidePos){

		if (!_isGrounded) {
			return null;
		} 

		RaycastHit h1;
		if (Physics.Raycast (_sidePos[0] + Constants.VEC_UP_0d1, Vector3.down, out h1, 0.3f)) {
			if (movingBlockInfos.ContainsKey(h1.transform)) {
				return movingBlockInfos[h1.transform];
			}
		}
		
		if (Physics.Raycast (_sidePos[1] + Constants.VEC_UP_0d1, Vector3.down, out h1, 0.3f)) {
			if (movingBlockInfos.ContainsKey(h1.transform)) {
				return movingBlockInfos[h1.transform];
			}
		}

		return null;
	}

	/// <summary>
	/// Needs an end sign: it is shown and starts its wait animation while the start sign is hidden.
	/// </summary>
	public void ReplaceStartSignToEndSign () {

		startSign.gameObject.SetActive (false);
		endSign.gameObject.SetActive (true);
		endSign.PlayAni_Wait ();

	}

	/// <summary>
	/// Leaves at most the touched checkpoint toggled on; null, or a sign not in the list, turns
	/// every checkpoint off.
	/// </summary>
	public void TouchCheckPoint(SignCheck _sign){
		if (_sign == null) {
			for (int i=signCheckList.Count - 1; i > -1; i--) {
				signCheckList[i].Toggle(false);
			}
		} else {
			for (int i=signCheckList.Count - 1; i > -1; i--) {
				signCheckList[i].Toggle(signCheckList[i] == _sign);
			}
		}
	}

	/// <summary>
	/// signTurnList starts empty in Init and grows only here, without duplicates; greatSigns
	/// exposes this same list.
	/// </summary>
	public void AddGreatSign(SignTurn _sign){
		if (signTurnList.IndexOf(_sign) == -1) {
			signTurnList.Add(_sign);
		}
	}

	public void ResetSignActionState(){
		for (int i = 0; i < signList.Count; i++) {
			signList [i].ClearActionState ();
		}
	}
	/// <summary>
	/// Shows every tutorial sign whose group was hidden, then forgets the groups, so a second call
	/// does nothing until another group is hidden.
	/// </summary>
	public void SetActiveTutorialSign(){
		if (signTutorialGroups.IsNullOrEmpty () || signTutorialList.IsNullOrEmpty ()) {
			return;
		}

		foreach (SignTutorial2 _sign in signTutorialList) {
			if (signTutorialGroups.IndexOf(_sign.group) > -1) {
				NGUITools.SetActive (_sign.gameObject, true);
			}
		}

		signTutorialGroups.Clear ();
	}
	
	/// <summary>
	/// Records the group even when no sign matches it, then hides each sign of that group.
	/// </summary>
	public void SetDeactiveTutorialSign(int _group){
		
		if (signTutorialList.IsNullOrEmpty()) {
			return;
		}
		
		if (signTutorialGroups.IndexOf(_group) == -1) {
			signTutorialGroups.Add (_group);
		}

		foreach (SignTutorial2 _sign in signTutorialList) {
			if(_sign.group == _group){
				NGUITools.SetActive (_sign.gameObject, false);
			}
		}

	}

	public void SetItemColliderScale(float _scale){
		// Pruning first keeps destroyed or inactive items out of the scaling loops.
		CheckRemoved();
		for (int i = 0; i < coinList.Count; i++) {
			coinList[i].SetColliderScale(_scale);
		}
		
		for (int i = 0; i < scoreList.Count; i++) {
			scoreList[i].SetColliderScale(_scale);
		}
		
		for (int i = 0; i < batteryList.Count; i++) {
			batteryList[i].SetColliderScale(_scale);
		}
		
		for (int i = 0; i < itemList.Count; i++) {
			itemList[i].SetColliderScale(_scale);
		}
	}
	
	/// <summary>
	/// Only obstacles found in Init are searched, not spawned ones. Starting the minimum at _dist +
	/// 1 lets any target within _dist win its first comparison; ties keep the earlier target, and
	/// null is returned when none is in range.
	/// </summary>
	public Obstacle FindClosestObstacle(Vector3 _pos, float _dist){
		CheckRemoved();

		if (obsTargetList.IsNullOrEmpty()) {
			return null;
		}

		float _distMin = _dist + 1;
		Obstacle _obs = null;

		for (int i = 0; i < obsTargetList.Count; i++) {
			float _dist2 = Vector3.Distance(_pos, obsTargetList[i].pos);
			if(_dist2 <= _dist && _dist2 < _distMin){
				_obs = obsTargetList[i];
				_distMin = _dist2;
			}
		}

		return _obs;
	}

	/// <summary>
	/// Converts each obstacle with an enabled collider within _dist of _pos. Init's targets are
	/// removed from their list here, while spawned ones stay in obsSpawnedList until CheckRemoved
	/// finds them destroyed.
	/// </summary>
	public void ReplaceObs2Item (Vector3 _pos, float _dist, TYPE_ITEM _item) {
		CheckRemoved();

		// Decided before the loops, so the end event is sent whenever either list was non-empty,
		// even if nothing was in range.
		bool isChanging = 0 < obsTargetList.Count || 0 < obsSpawnedList.Count;
		for (int i = obsTargetList.Count - 1; i > -1; i--) {
			Obstacle _obs = obsTargetList[i];
			if (!_obs.isColliderEnabled) {
				continue;
			}

			if(Vector3.Distance(_pos, _obs.pos) > _dist){
				continue;
			}

			ConvertObstacleToItem (_obs, _item);
			_obs = null;
			obsTargetList[i] = null;
			obsTargetList.RemoveAt(i);
		}
		
		for (int i = obsSpawnedList.Count - 1; i > -1; i--) {
			Obstacle _obs = obsSpawnedList[i];
			if (!_obs.isColliderEnabled) {
				continue;
			}

			if(Vector3.Distance(_pos, _obs.pos) > _dist){
				continue;
			}

			ConvertObstacleToItem (_obs, _item);
		}

		if (isChanging) {
			G.DispatchEvent <EGameEvent>(EventCreator.EndChangingObstacleIntoItem());
		}
	}

	/// <summary>
	/// Converts every spawned obstacle with an enabled collider, whatever its distance; Init's
	/// targets are left untouched.
	/// </summary>
	public void ReplaceObs2Item (TYPE_ITEM _item) {
		CheckRemoved();

		bool isChanging = 0 < obsSpawnedList.Count;
		for (int i = obsSpawnedList.Count - 1; i > -1; i--) {
			Obstacle _obs = obsSpawnedList[i];
			if (!_obs.isColliderEnabled) {
				continue;
			}
			
			TYPE_ITEM _itemType = _item;
			switch (_item) {
				case (TYPE_ITEM.coin):
					// On a first play a coin may become a big coin, with Chance01 given 0.5; score
					// and battery keep their type.
					if (Game.isFirstPlay && MathUtil.Chance01(0.5f)) {
						_itemType = TYPE_ITEM.coinBig; 
					}
					break;
				case (TYPE_ITEM.score):
					break;
				case (TYPE_ITEM.battery):
					break;
			}

			ConvertObstacleToItem (_obs, _itemType);
		}

		if (isChanging) {
			G.DispatchEvent <EGameEvent>(EventCreator.EndChangingObstacleIntoItem());
		}
	}

	/// <summary>
	/// The item is parented to the obstacle's parent, or to its grandparent when the parent's name
	/// starts with PO_Normal; an obstacle with no parent yields an unparented item.
	/// </summary>
	void ConvertObstacleToItem (Obstacle _obs, TYPE_ITEM _item) {

		Transform _tf = _obs.transform;
		Transform _p = null;
		if (_tf.parent != null) {
			if (_tf.parent.name.StartsWith("PO_Normal")) {
				_p = _tf.parent.parent;
			} else {
				_p = _tf.parent;
			}
		}

		CreateItem (_item, _obs.pos, _p);

		// The obstacle position is read for the event before DestroyAll runs.
		G.DispatchEvent<EGameEvent>(EventCreator.ChangeObstacleIntoItem(_obs.pos));
		_obs.DestroyAll();
	}

	/// <summary>
	/// Coins and big coins are spawned from the pools made in InitCoinPool; every other type is
	/// loaded as a new object. Setting the parent after positioning keeps the world position just
	/// set.
	/// </summary>
	void CreateItem(TYPE_ITEM _itemType, Vector3 _pos, Transform _parent = null) {

		GameObject obj = null;
		if (_itemType == TYPE_ITEM.coin) {
			obj = coin.Spawn();
		} else if (_itemType == TYPE_ITEM.coinBig) {
			obj = bigCoin.Spawn();
		} else {
			obj = ResourceAssetService.CreateGameObject(PrefabUtil.GetFieldItem(_itemType));
		}
		
		obj.transform.position = _pos; 
		obj.transform.rotation = Quaternion.identity;
		
		Transform tf = obj.transform;
		if (_parent != null) {
			tf.parent = _parent;
		}

		// This runs before the new item joins its list below, so it rescales only items already
		// tracked.
		SetItemColliderScale(ctlGame.ctlCar.ctlParam.setting.colliderScale);
		CreateItemShadow (tf, _itemType);

		// Only coin, score and battery types, small or big, join a tracked list; other types stay
		// untracked.
		switch (_itemType) {
			case (TYPE_ITEM.coin):
			case (TYPE_ITEM.coinBig):
				ItemCoin coin = obj.GetComponent <ItemCoin>();
				coin.InitShadows();
				coinList.Add(coin);
				break;
			case (TYPE_ITEM.score):
			case (TYPE_ITEM.scoreBig):
				ItemScore score = obj.GetComponent <ItemScore>();
				score.InitShadows();
				scoreList.Add(score);
				break;
			case (TYPE_ITEM.battery):
			case (TYPE_ITEM.batteryBig):
				ItemBattery battery = obj.GetComponent <ItemBattery>();
				battery.InitShadows();
				batteryList.Add(battery);
				break;
		}
	}

	/// <summary>
	/// Casts down from 0.3 above the item center for up to 1.5 on the floor layer; only hits tagged
	/// slope, road2 or road3, or whose parent is named _Colliders, get a shadow.
	/// </summary>
	void CreateItemShadow(Transform _item, TYPE_ITEM _itemType) {

		Vector3 _pos = _item.GetCenterPosition();
		_pos.y += 0.3f;

		bool _isHit = false;

		float positionY = 0;
		float distance = 0;
		Quaternion _slopeRot = Quaternion.identity;
		RaycastHit hit;
		if (Physics.Raycast(_pos, Vector3.down, out hit, 1.5f, Constants.LAYER_FLOOR)) {
			if (hit.collider != null) {
				if (hit.transform.tag == "slope" || hit.transform.tag == "road2" || hit.transform.tag == "road3" || hit.transform.parent.name == "_Colliders") {
					_slopeRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
					_isHit = true;
					positionY = hit.point.y;
					distance = hit.distance;
				}
			}
		}

		if(_isHit) {

			// Hit distance picks the band: up to 0.495 gives 1, 0.795 gives 2, 0.995 gives 3,
			// 1.795 gives 4. An item center 0.6 above the floor gives distance 0.9 and band 3;
			// since the ray stops at 1.5, every hit gets a band.
			int shadowType = 0;
			if (distance <= 0.495f) {
				shadowType = 1;
			} else if (distance <= 0.795f) {
				shadowType = 2;
			} else if (distance <= 0.995f) {
				shadowType = 3;
			} else if (distance <= 1.795f) {
				shadowType = 4;
			}

			GameObject obj = null;
			if (shadowType > 0) {
				// Types not listed below fall back to the big shadows.
				switch (_itemType) {
					case TYPE_ITEM.score:
					case TYPE_ITEM.battery:
					case TYPE_ITEM.coin:
						obj = itemShadows[shadowType].Spawn(_item);
						break;
					case TYPE_ITEM.scoreBig:
					case TYPE_ITEM.batteryBig:
					case TYPE_ITEM.coinBig:
						obj = bigItemShadows[shadowType].Spawn(_item);
						break;
					default:
						obj = bigItemShadows[shadowType].Spawn(_item);
						break;
				}
				// The shadow sits at the hit height straight below the ray origin.
				obj.transform.position = new Vector3(_pos.x, positionY, _pos.z);
				obj.transform.rotation = Quaternion.identity;
			}

			if (obj != null) {
				
				// Tilted to the surface normal on slopes, left level otherwise; scale is then
				// reset to 1 after spawning under the item.
				if(_slopeRot != Quaternion.identity) {
					obj.transform.rotation = _slopeRot;
				}
				
				obj.transform.localScale = new Vector3(1, 1, 1);
			}
		}
	}
}
