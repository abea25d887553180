// Stand-ins for the outside services, which are not rebuilt: ads, Play Games, the online
// leaderboard, analytics and the share sheet print what they are asked; WWW does a real request.
using System;
using System.Net.Http;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    public static event Action OnBannerLoad;
    public bool bRectBannerLoaded;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // The rectangle ad arrives a second after the banner is asked for.
    public void ShowBanner()
    {
        Debug.Log("Ads: banner shown");
        Invoke("RectBannerLoaded", 1f);
    }

    void RectBannerLoaded()
    {
        Debug.Log("Ads: rectangle banner loaded");
        bRectBannerLoaded = true;
        OnBannerLoad?.Invoke();
    }

    public void DestroyRectBanner() => Debug.Log("Ads: rectangle banner destroyed");
}

public class GoogleAnalytics
{
    public string bundleVersion;
    public void LogEvent(string eventName) => Debug.Log("Analytics: event " + eventName);
}

public class Leaderboard
{
    public static Leaderboard Instance = new();
    public void GetLeaderBoard(int list) => Debug.Log("Online leaderboard: list " + list + " asked");
}

public static class NativeShare
{
    public static void Share(string text) => Debug.Log("Share: " + text);
}

public class WWW
{
    public string text, error;

    public WWW(string url)
    {
        try { text = new HttpClient().GetStringAsync(url).Result; } catch (Exception e) { error = e.Message; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance = new();
        public LocalUser localUser = new();
        public void ShowLeaderboardUI() => Debug.Log("Play Games: leaderboard screen");
        public void ShowAchievementsUI() => Debug.Log("Play Games: achievements screen");
    }

    public class LocalUser { public string id = ""; }
}
