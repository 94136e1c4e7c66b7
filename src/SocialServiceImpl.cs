/*
 * Base social service: platformType, platformCode and me can be set only by subclasses, and
 * isLoggedIn is false unless a subclass overrides it.
 */
using System.Collections.Generic;
using UnityEngine;
	
public class SocialServiceImpl : ISocialServiceImpl {
	public SocialService.SocialServiceType platformType {
		get;
		protected set;
	}

	public string platformCode {
		get;
		protected set;
	}

	public Dictionary<string, string> me {
		get;
		protected set;
	}

	public virtual bool isLoggedIn {
		get;
	}

	/// <summary>
	/// Every operation is empty and never invokes onComplete, so a subclass must override these for
	/// SocialControl's callback chains to finish.
	/// </summary>
	public virtual void Init(System.Action<bool> onComplete) {}
	public virtual void CheckAuth(System.Action<bool> onComplete) {}
	public virtual void LogIn(System.Action<bool> onComplete) {}
	public virtual void LogOut(System.Action<bool> onComplete) {}
	public virtual void Unregister(System.Action<bool> onComplete) {}
	public virtual void GetMyInfo(System.Action<bool> onComplete) {}
}
