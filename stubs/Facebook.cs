// Stand-in for the Facebook SDK, a sign-in and social service that is not rebuilt. Each dialog
// hides the game, prints what it shows and reads the user's answer as one line from standard
// input; the result text is JSON built from that answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isGameShown);

    public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
    public string Text { get; }
    public string Error { get; }

    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }
}

public static class FB
{
    static Facebook.HideUnityDelegate onHideUnity;

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }

    public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity)
    {
        FB.onHideUnity = onHideUnity;
        IsInitialized = true;
        onInitComplete();
    }

    public static void Login(string scope, Facebook.FacebookDelegate callback)
    {
        IsLoggedIn = Ask("facebook login (" + scope + "), log in? y/n") == "y";
        callback(new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "is_logged_in", IsLoggedIn } })));
    }

    public static void Logout()
    {
        IsLoggedIn = false;
    }

    /// <summary>
    /// The to, filters, data and title arguments are ignored and no request is sent, while the
    /// SDK's request dialog uses them.
    /// </summary>
    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds,
        int? maxRecipients, string data, string title, Facebook.FacebookDelegate callback)
    {
        string answer = Ask("facebook invite: \"" + message + "\", up to " + maxRecipients + " friends, excluding ["
            + string.Join(",", excludeIds) + "]; friend ids, comma separated (empty to cancel)?");
        string[] ids = answer.Split(',').Select(id => id.Trim()).Where(id => id.Length > 0).ToArray();
        var reply = new Dictionary<string, object>();
        if (ids.Length > 0)
        {
            reply["to"] = ids;
        }
        else
        {
            reply["cancelled"] = true;
        }
        callback(new FBResult(JsonSerializer.Serialize(reply)));
    }

    /// <summary>
    /// Only the link and its name, caption and description are shown; toId, picture and the other
    /// arguments are ignored, while the SDK's feed dialog uses them.
    /// </summary>
    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, string actionName, string actionLink, string reference,
        Dictionary<string, string[]> properties, Facebook.FacebookDelegate callback)
    {
        bool posted = Ask("facebook feed: " + linkName + " - " + linkCaption + " - " + linkDescription + " <" + link + ">, post? y/n") == "y";
        callback?.Invoke(new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { posted ? "posted" : "cancelled", true } })));
    }

    /// <summary>Shows a dialog over the hidden game and reads the user's answer.</summary>
    static string Ask(string dialog)
    {
        onHideUnity?.Invoke(false);
        Console.WriteLine(dialog);
        string answer = (Console.ReadLine() ?? "").Trim();
        onHideUnity?.Invoke(true);
        return answer;
    }
}
