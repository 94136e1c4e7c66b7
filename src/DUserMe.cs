/*
 * Holds the local player's own data on top of the shared user base: owned cars and pets, the
 * equipped car and pet, and item, ticket and pot counts. UpdateByJson first runs the base update.
 * It then merges new car and pet pids into the owned lists, fills them from TableCar and TablePet,
 * and recounts completed collections for G.BADGE. After that it equips the sent car and pet and
 * replaces the item, ticket and pot dictionaries when their keys are present. Setting car or pet
 * recomputes its collection level from the owned lists, so those lists must be current before
 * equipping.
 */
using System;
using System.Collections.Generic;


public class DUserMe : DUser
{
	// vars
	public int					totalStarBeforAdv;									//Personal Stage Clear Before Adventure
	public int					chapterIdBeforAdv;									//Personal Stage ID Before Adventure
	public List<bool>			missionClearBeforeAdv;								//Personal Stage Challenge Mission Clear Information

	public int					rankPointBeforeRace;								//Point Before Race
	
	public List<DCar>			purchasedCarList = new List<DCar>();				//The Car Information List That I Currently Have
	public List<DPet>			purchasedPetList = new List<DPet>();				//The Pet Information List That I Currently Have
	/// <summary>
	/// Counts per reward type, read through GetPotCount; UpdateByJson replaces the whole dictionary
	/// when the JSON has a "pot" key.
	/// </summary>
	public Dictionary<TYPE_REWARD, SafeInt> pots = new Dictionary<TYPE_REWARD, SafeInt>();

	private DCar				carInfo;											//Car Information Currently Equipped
	private DPet				petInfo;											//Pet Information Currently Equipped
	/// <summary>
	/// Filled from the "item" key; GetItemCount looks here before tickets.
	/// </summary>
	private Dictionary<TYPE_REWARD, SafeInt> items = new Dictionary<TYPE_REWARD, SafeInt>();
	/// <summary>
	/// Filled from the "cnt" field of each "regen" entry.
	/// </summary>
	private Dictionary<TYPE_REWARD, SafeInt> tickets = new Dictionary<TYPE_REWARD, SafeInt>();
	
	//  properties
	public int		lastUnlockStageID		{ get => finalClearedStageId + 1; }

	public DCar car
	{
		get { return carInfo; }
		set
		{
			// Equipping the pid that is already equipped returns early and keeps the current
			// object and its collection data.
			if (carInfo != null && carInfo.pid == value.pid) return;
			carInfo = value;
			carMid	= car.mid;
			// The level is the number of the group's collection units found in purchasedCarList;
			// GetCollectionSkill then clamps it to the group's highest skill level.
			solvonorCollectionLevel = GetSolvonorCollectionLevel(this.carInfo.group);
			solvonorCollectionSkill = TableCar.instance.GetCollectionSkill(this.carInfo.group, this.solvonorCollectionLevel);
		}
	}
	
	public DPet pet
	{
		get { return petInfo; }
		set
		{
			if (petInfo != null && petInfo.pid == value.pid) return;
			petInfo = value;
			petMid	= pet.mid;
			petCollectionLevel = GetPetCollectionLevel(this.petInfo.group);
			petCollectionSkill = TablePet.instance.GetCollectionSkill(this.petInfo.group, this.petCollectionLevel);			
		}
	}

	public int solvonorCollectionLevel { get; private set; }
	public int petCollectionLevel { get; private set; }
	public RowCollectionSkill solvonorCollectionSkill { get; private set; }
	public RowCollectionSkill petCollectionSkill { get; private set; }
	
	public int GetItemCount(TYPE_REWARD _type)
	{
		// A type present in items wins over tickets; a type in neither gives 0.
		if (this.items.Has(_type))
			return this.items[_type].Get();
		if (this.tickets.Has(_type))
			return this.tickets[_type].Get();
		return 0;
	}
	public int GetPotCount(TYPE_REWARD _type)
		=> pots.Has(_type) ? pots[_type].Get() : 0;

	//  constructors
	public DUserMe(string _uid) : base(_uid) { }
	public DUserMe(string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus)
		: base(_pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus) { }
	public DUserMe(string _uid, string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus)
		: base(_uid, _pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus) { }


	// public methods
	public override void UpdateByJson(Dictionary<string, object> _json)
	{
		// Base fields are updated before they are pushed to SocialControl and UserStorage below.
		base.UpdateByJson(_json);

		//#01 Update Personal Rank and Point By Personal Stage Clear
		SingletonMB<SocialControl>.instance.SetScore(LeaderboardType.StarTotalNum ,totalStar);

		UserStorage.User.name = name;
		UserStorage.User.faceUrl = faceRemoteUrl;

		#region User Card Check and Add
		if (_json.Has("cars"))
		{
			if (purchasedCarList == null)
				purchasedCarList = new List<DCar>();
			var _addCount = 0;
			var _cars = _json["cars"] as List<object>;
			foreach(var _car in _cars)
			{
				// Each entry is a car pid; pids already owned are skipped, so existing DCar
				// objects keep their state.
				var carPid = Int32.Parse(_car.ToString());
				if (purchasedCarList.Find(p => {return p.pid == carPid; }) == null)
				{
					purchasedCarList.Add(new DCar(Int32.Parse(_car.ToString()), false));
					_addCount ++;
				}
			}
			// Table data is injected over the whole list, but only when at least one new car was
			// added.
			if (_addCount > 0)
				TableCar.instance.InjectInfo(purchasedCarList);

			// Per group this holds the number of owned cars, or -1 once a reward car of that group
			// is seen; -1 stays fixed and is below any non-negative cond. Example: group 3 with
			// cond 2 and two plain cars ends at 2 and counts; if one of them is a reward car, the
			// group ends at -1 and does not count.
			var tempCarCollection = new Dictionary<int, int>();
			foreach (var car in purchasedCarList)
			{
				if (!tempCarCollection.Has(car.group))
					tempCarCollection[car.group] = 0;
				if (tempCarCollection[car.group] == -1)
					continue;
				tempCarCollection[car.group]++;
				if (car.isReward)
					tempCarCollection[car.group] = -1;
			}
			int carCollectionCount = 0;
			foreach (var data in tempCarCollection)
			{
				// Each group whose count reaches its collection's cond adds one to the badge
				// value.
				if (data.Value >= TableCar.instance.GetCollection(data.Key).cond)
					carCollectionCount++;
			}
			G.BADGE.carCollection = carCollectionCount;
		}
		#endregion

		#region User Pet Check and Add
		// Pets go through the same merge, inject and badge counting as cars.
		if (_json.Has("pets"))
		{
			if (purchasedPetList == null)
				purchasedPetList = new List<DPet>();
			var _addCount = 0;
			var _pets = _json["pets"] as List<object>;
			foreach(var _pet1 in _pets)
			{
				var petPid = Int32.Parse(_pet1.ToString());
				if (purchasedPetList.Find(p => {return p.pid == petPid; }) == null)
				{
					purchasedPetList.Add(new DPet(Int32.Parse(_pet1.ToString()), false));
					_addCount ++;
				}
			}
			if (_addCount > 0)
				TablePet.instance.InjectInfo(purchasedPetList);

			var tempPetCollection = new Dictionary<int, int>();
			foreach (var pet in purchasedPetList)
			{
				if (!tempPetCollection.Has(pet.group))
					tempPetCollection[pet.group] = 0;
				if (tempPetCollection[pet.group] == -1)
					continue;
				tempPetCollection[pet.group]++;
				if (pet.isReward)
					tempPetCollection[pet.group] = -1;
			}
				
			int petCollectionCount = 0;
			foreach (var data in tempPetCollection)
			{
				if (data.Value >= TablePet.instance.GetCollection(data.Key).cond)
					petCollectionCount++;
			}
			G.BADGE.petCollection = petCollectionCount;
		}
		#endregion

		#region User.car
		// This runs after the owned lists are updated, so the car and pet setters compute
		// collection levels from the new lists; a pid equal to the equipped one is left alone.
		if (_json.Has("car"))
		{
			var _pid = Int32.Parse(_json["car"].ToString());
			if (car == null || car.pid != _pid)
			{
				car = new DCar(_pid, true);
				carMid = car.mid;
			}
		}
		if (_json.Has("pet"))
		{
			var _pid = Int32.Parse(_json["pet"].ToString());
			if (pet == null || pet.pid != _pid)
			{
				pet = new DPet(_pid, true);
				petMid = pet.mid;
			}
		}
		#endregion

		#region Item
		if (_json.Has("item"))
		{
			// The dictionary is replaced as a whole, so any type missing from this JSON reads as 0
			// afterwards.
			items = new Dictionary<TYPE_REWARD, SafeInt>();
			var _items = _json["item"] as Dictionary<string, object>;
			foreach (var _item in _items)
			{
				// Keys are TYPE_REWARD names or numbers; Enum.Parse throws on any other key.
				var _type = (TYPE_REWARD)Enum.Parse(typeof(TYPE_REWARD), _item.Key);
				items[_type] = new SafeInt(Int32.Parse(_item.Value.ToString()));
			}
		}
		#endregion

		#region Ticket
		if (_json.Has("regen"))
		{
			// Each regen entry is itself an object; only its "cnt" field is kept.
			tickets = new Dictionary<TYPE_REWARD, SafeInt>();
			var _regens = _json["regen"] as Dictionary<string, object>;
			foreach (var _regen in _regens)
			{
				var _item = _regen.Value as Dictionary<string, object>;
				// Entries without "cnt" are skipped and so read as 0.
				if (_item.Has("cnt"))
				{
					var _type = (TYPE_REWARD)Enum.Parse(typeof(TYPE_REWARD), _regen.Key);
					tickets[_type] = new SafeInt(Int32.Parse(_item["cnt"].ToString()));
				}
			}
		}
		#endregion

		#region Pot
        if (_json.Has("pot"))
        {
            // Replaced as a whole, like items.
            pots = new Dictionary<TYPE_REWARD, SafeInt>();
            var _pots = _json["pot"] as Dictionary<string, object>;
            foreach (var _pot in _pots)
            {
                var _type = (TYPE_REWARD)Enum.Parse(typeof(TYPE_REWARD), _pot.Key);
                pots[_type] = new SafeInt(Int32.Parse(_pot.Value.ToString()));
            }
        }
		#endregion
	}

	//  methods
	public void		UpdatePurchasedCar(List<object> _json, bool _inject)
	{
		// Replaces the list with new DCar objects built from string pids; existing objects are
		// dropped and the badges are not recounted.
		purchasedCarList = new List<DCar>();
		for (var i = 0; i < _json.Count; i++)
			purchasedCarList.Add(new DCar(_json[i].ToString(), false));

		if (_inject)
			TableCar.instance.InjectInfo(purchasedCarList);
	}
	
	public void		AddPurchasedCar(Dictionary<string, object> _json)
	{
		AddPurchasedCar(new DCar(_json, true));
	}
	
	public void		AddPurchasedCar(DCar _item)
	{
		// This local list of pids shadows the field, and "this." reaches the owned list. A
		// duplicate pid is ignored; nothing is injected or recounted here.
		var purchasedCarList = new List<int>();
		for (var i = 0; i < this.purchasedCarList.Count; i++)
			purchasedCarList.Add( this.purchasedCarList[i].pid );

		var indexOfItem = purchasedCarList.IndexOf(_item.pid);
		if (indexOfItem == -1)
		{
			this.purchasedCarList.Add(_item);
		}
	}

	public void		UpdatePurchasedPet(List<object> _json, bool _inject)
	{
		purchasedPetList = new List<DPet>();
		for (var i = 0; i < _json.Count; i++)
			purchasedPetList.Add(new DPet(_json[i].ToString(), false));

		if (_inject)
			TablePet.instance.InjectInfo(purchasedPetList);
	}
	
	public void		AddPurchasedPet(Dictionary<string, object> _json)
	{
		AddPurchasedPet(new DPet(_json, true));
	}
	
	public void		AddPurchasedPet(DPet _item)
	{
		// Pet version of the car method above: a duplicate pid is ignored and the local list
		// shadows the field.
		var purchasedPetList = new List<int>();
		for (var i = 0; i < this.purchasedPetList.Count; i++)
			purchasedPetList.Add( this.purchasedPetList[i].pid );

		var indexOfItem = purchasedPetList.IndexOf(_item.pid);
		if (indexOfItem == -1)
		{
			this.purchasedPetList.Add(_item);
		}
	}

	//  private methods
	private int GetSolvonorCollectionLevel(int _gid)
	{
		// Counts how many of the collection's unit pids are owned: with units {101,102,103} and
		// cars 101 and 103 owned, the level is 2.
		var level = 0;
		var collection = TableCar.instance.GetCollection(_gid);
		int _pid;
		for (var i = 0; i < collection.units.Length; i++)
		{
			_pid = collection.units[i];
			if (purchasedCarList.FindIndex(e => { return e.pid == _pid; }) != -1)
				level++;
		}
		return level;
	}
	private int GetPetCollectionLevel(int _gid)
	{
		// The same count, taken against purchasedPetList.
		var level = 0;
		var collection = TablePet.instance.GetCollection(_gid);
		int _pid;
		for (var i = 0; i < collection.units.Length; i++)
		{
			_pid = collection.units[i];
			if (purchasedPetList.FindIndex(e => { return e.pid == _pid; }) != -1)
				level++;
		}
		return level;
	}
}
