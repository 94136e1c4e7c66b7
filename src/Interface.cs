/*
 * Service contracts for projectile spawn counting, resource loading and social friend features.
 * ISocialFriendServiceImpl extends ISocialServiceImpl with a friend list and message calls.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IProjectileParent
{
	/// <summary>
	/// The increment and decrement calls take no arguments, so the parent keeps the count.
	/// </summary>
	void IncrSpawnCount();
	void DecrSpawnCount();
}

public interface IResourceAssetServiceImpl
{
    T Load<T>(string name) where T : UnityEngine.Object;
    /// <summary>
    /// The overload with a path adds a location argument to the same generic load.
    /// </summary>
    T Load<T>(string name, string path) where T : UnityEngine.Object;
}

public interface ISocialFriendServiceImpl: ISocialServiceImpl
{
    /// <summary>
    /// The property is read-only, so callers get the list through the property.
    /// </summary>
    List<string> friends {get;}


    /// <summary>
    /// Results come back through the bool onComplete callback rather than a return value.
    /// </summary>
    void GetFriends(System.Action<bool> onComplete);
    
    void SendMessage_Invite(string[] pidList, System.Action<bool> onComplete);
    void SendMessage_SendKey(string[] pidList, System.Action<bool> onComplete);
    void SendMessage_AskKey(string[] pidList, System.Action<bool> onComplete);
    /// <summary>
    /// The only message call aimed at one pid with a turn number; the others take pid arrays.
    /// </summary>
    void SendMessage_SendRaceMessage(string pid, int turn, System.Action<bool> onComplete);
}
