// Stands in for the Facebook SDK for Unity (FB, FBResult, FacebookDelegate): it reaches no network, so init is local, login is refused and nothing is posted.
using System;
using System.Collections.Generic;

public delegate void FacebookDelegate(FBResult result);

// The answer of a Facebook call; Error is null only when the call did what was asked.
public class FBResult
{
    public FBResult(string error)
    {
        Error = error;
    }

    public string Error { get; private set; }
}

public static class FB
{
    const string NoNetwork = "Facebook is not reachable: no one is logged in and nothing is sent";

    public static bool IsInitialized { get; private set; }

    // No login can succeed without Facebook's servers.
    public static bool IsLoggedIn
    {
        get { return false; }
    }

    // The token of the logged-in user: there is none.
    public static string AccessToken
    {
        get { return null; }
    }

    public static void Init(Action onInitComplete, string appId, Action<bool> onHideUnity)
    {
        IsInitialized = true;
        onInitComplete();
    }

    // Would report an app start to Facebook: nothing is sent.
    public static void ActivateApp()
    {
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        callback(new FBResult(NoNetwork));
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
                            string picture, string mediaSource, string actionName, string actionLink, string reference,
                            Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        if (callback != null)
        {
            callback(new FBResult(NoNetwork));
        }
    }
}
