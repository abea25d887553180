/*
 * Holds the game-wide state on one object that Awake publishes as Instance and keeps across scene
 * loads; other scripts reach the versions, store links, analytics and Play Games through it. Open
 * popups form a stack: OnEnableCurrentScreen shows CurrentScreen and pushes it, and
 * OnDisableLastScreen hides and pops the top one. Update turns Back into a pop, or, with the stack
 * empty and a menu alive, into opening the menu's first screen.
 */
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Kept across scenes: game state, versions, links, services and the stack of open popups.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameState { Menu }

    [System.Serializable]
    public class AndroidDetails
    {
        public string market_link;
        public string pub_link;
    }

    public static GameManager Instance;

    public GameState GameCurState;
    public GoogleAnalytics googleAnalytcs;
    public AndroidDetails androidDetails;
    public float LiveVersion;
    public bool bUpdateShown;
    public RectTransform CurrentScreen;

    private List<RectTransform> openScreens = new List<RectTransform>();

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Back closes the top popup; in the menu with none open it asks whether to exit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (openScreens.Count > 0)
            {
                OnDisableLastScreen();
            }
            else if (MainMenu.Instance)
            {
                // In the menu the host builds, screen 0 is the exit popup.
                CurrentScreen = MainMenu.Instance.screens[0].GetComponent<RectTransform>();
                OnEnableCurrentScreen();
            }
        }
    }

    public void FB_Event(string eventName)
    {
        googleAnalytcs.LogEvent(eventName);
    }

    public void OnEnableCurrentScreen()
    {
        CurrentScreen.gameObject.SetActive(true);
        // Nothing prevents a second push of the same screen, which then needs two pops.
        openScreens.Add(CurrentScreen);
    }

    public void OnDisableLastScreen()
    {
        openScreens[openScreens.Count - 1].gameObject.SetActive(false);
        openScreens.RemoveAt(openScreens.Count - 1);
    }

    public void LoadLeaderboard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public void LoadAchievement()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    public void ShareGame()
    {
        NativeShare.Share("Pass the gates with me: " + androidDetails.market_link);
    }
}
