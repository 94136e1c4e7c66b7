/*
 * Default social-login hooks that change nothing and call back at once; a null callback throws
 * NullReferenceException.
 */
using System;

public class GSSocialLoginImpl
{
	// --------------------------------------------------
	public GSSocialLoginImpl()
	{
	}

	// --------------------------------------------------
	public virtual void LogInGameSocial(Action onComplete)
	{
		onComplete();
	}

	public virtual void LogOutGameSocial(Action onComplete)
	{
		onComplete();
	}

	public virtual void LogInFriendSocial(Action onComplete)
	{
		onComplete();
	}

	public virtual void LogOutFriendSocial(Action onComplete)
	{
		onComplete();
	}
}
