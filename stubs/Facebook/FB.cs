// Stand-in for the Facebook SDK, a sign-in service: FB.Login signs in this machine's local account
// (named after the user) and makes its id and access token; the Graph host, registered with WWW at
// login, answers that account's profile when the token matches; FB.API answers its e-mail; FB.Feed
// prints the story it was given. Nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text { get; }
    public FBResult(string text) { Text = text; }
}

public static class FB
{
    const string GraphHost = "graph.facebook.com";
    static string userName;

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";
    public static string AccessToken { get; private set; } = "";

    internal static void LogOut()
    {
        IsLoggedIn = false;
        UserId = AccessToken = "";
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        userName = Environment.UserName;
        UserId = ((uint)userName.GetHashCode()).ToString();
        AccessToken = Guid.NewGuid().ToString("N");
        IsLoggedIn = true;
        WWW.handlers[GraphHost] = Profile;
        callback(new FBResult(""));
    }

    /// <summary>The Graph host: "/USERID?access_token=TOKEN" gives {"id", "name"}.</summary>
    static string Profile(string url, Dictionary<string, string> fields)
    {
        var uri = new Uri(url);
        if (uri.AbsolutePath != "/" + UserId || uri.Query != "?access_token=" + AccessToken)
            throw new InvalidOperationException("400 invalid access token");
        return JsonSerializer.Serialize(new Dictionary<string, string> { { "id", UserId }, { "name", userName } });
    }

    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
    {
        if (IsLoggedIn && query == "/me?fields=email")
            callback(new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", UserId }, { "email", userName + "@localhost" } })));
        else
            callback(new FBResult(""));
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, string actionName, string actionLink, string reference,
        Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        Debug.Log("FB story: " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link + " | " + picture);
    }
}
