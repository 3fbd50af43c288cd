// Stands in for the Facebook SDK for Unity (FB, FBResult, FacebookDelegate): it reaches no network, so init is local,
// login signs in locally (a local token, no Facebook account) and a feed posts nothing, answering with no error.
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
    public static bool IsInitialized { get; private set; }

    // True once Login has signed in locally.
    public static bool IsLoggedIn
    {
        get { return AccessToken != null; }
    }

    // The token of the local sign-in: made here, known to no server.
    public static string AccessToken { get; private set; }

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
        AccessToken = "local-" + Guid.NewGuid().ToString("N");
        callback(new FBResult(null));
    }

    // Would post to the user's feed: nothing is posted; the post is done as far as the caller can tell.
    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
                            string picture, string mediaSource, string actionName, string actionLink, string reference,
                            Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        if (callback != null)
        {
            callback(new FBResult(null));
        }
    }
}
