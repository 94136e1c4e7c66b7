/*
 * Reaches the running Android activity through Unity's Java bridge and asks it for its package
 * manager, application context or package name. Each getter uses the activity it is given when
 * there is one; otherwise it fetches the current activity itself and disposes that reference once
 * the call returns.
 */
using UnityEngine;

public sealed class AndroidUtil
{
    public static AndroidJavaObject GetCurrentActivity()
    {
        // The AndroidJavaClass wrapper is disposed when the block ends, but the activity it
        // returns is a separate Java reference that the caller now owns and should dispose.
        using(var javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            return javaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public static AndroidJavaObject GetPackageManager(AndroidJavaObject activity = null)
    {
        if(activity != null)
        {
            return activity.Call<AndroidJavaObject>("getPackageManager");
        }

        using(var curActivity = GetCurrentActivity())
        {
            return curActivity.Call<AndroidJavaObject>("getPackageManager");
        }
    }
    public static AndroidJavaObject GetApplicationContext(AndroidJavaObject activity = null)
    {
        if(activity != null)
        {
            return activity.Call<AndroidJavaObject>("getApplicationContext");
        }

        using(var curActivity = GetCurrentActivity())
        {
            return curActivity.Call<AndroidJavaObject>("getApplicationContext");
        }
    }

    public static string GetPackageName(AndroidJavaObject activity = null)
    {
        if(activity != null)
        {
            using(var context = GetApplicationContext())
            {
                return context.Call<string>("getPackageName");
            }
        }

        using(var context = GetApplicationContext(activity))
        {
            return context.Call<string>("getPackageName");
        }
    }
}
