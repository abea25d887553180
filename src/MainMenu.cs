/*
 * Drives the main menu scene. On start it sets up audio, analytics, the banner ad and the root
 * scale, and it may open an update popup when the installed version is behind GameManager's live
 * version. Button handlers play sounds through SoundManager, change scenes through SceneManager,
 * and show popups through GameManager's current-screen methods, which is why the update and exit
 * popups are closed with OnDisableLastScreen. The settings cluster shows and hides its extra
 * buttons with ButtonTween animations, and bCanClickSetting blocks further toggles for one second
 * until CanClickSetting runs by Invoke.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Diagnostics;
using System.Globalization;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MainMenu : MonoBehaviour
{
	
	
    /// <summary>
    /// Set in Awake, so it holds whichever menu awoke most recently.
    /// </summary>
    public static MainMenu Instance;


    public GameObject[] screens;

    public Transform mRootObject;
    public GameObject SoundHandler;
    public GameObject MusicHandler;
    public GameObject exitMusicHandler;
    public GameObject SettingsBtnObject;
    public GameObject _patchSet;
    public bool b_isSettingOpen;

    private bool bCanClickSetting = true;

    void Awake()
    {
        Instance = this;
        // GameManager.Instance must already exist when this menu awakes.
        GameManager.Instance.GameCurState = GameManager.GameState.Menu;
    }

    void Start()
    {
        SoundManager.Instance.SetMusicVolume(0.7f);
        // Both handler buttons are refreshed to show the stored on/off state.
        SoundManager.Instance.toggleMusicButton(MusicHandler);
        SoundManager.Instance.toggleSoundButton(SoundHandler);

        GameManager.Instance.FB_Event("MainMenu");

        AdsManager.Instance.ShowBanner();

        SoundManager.Instance.StopAllSounds();
        SoundManager.Instance.PlayIntroBgMusic();


        // Only narrower ratios are scaled: 3:4 gets 0.8, 5:8 gets 0.9, and any other ratio keeps
        // its current scale.
        if (mRootObject)
		{
			if (AspectRatio.GetAspectRatio () == new Vector2 (3, 4)) 
			{
				mRootObject.localScale = new Vector2 (0.8f, 0.8f);
			} 
			else if (AspectRatio.GetAspectRatio() == new Vector2(5, 8))
			{
				mRootObject.localScale = new Vector2(0.9f, 0.9f);
			}
		}
		// Invariant culture makes a version like "1.2" parse the same in every locale, and a
		// non-numeric bundleVersion makes float.Parse throw. For example, bundle 1.2 against live
		// 1.3 shows the popup, and bUpdateShown stops it from showing again while that flag stays
		// set.
		if (float.Parse(GameManager.Instance.googleAnalytcs.bundleVersion, CultureInfo.InvariantCulture) < GameManager.Instance.LiveVersion &&  !GameManager.Instance.bUpdateShown)
        {
            GameManager.Instance.bUpdateShown = true;
            ShowUpdate(); 
        }

    }

    IEnumerator GetGPGScores()
    {
        var userId = GooglePlayGames.PlayGamesPlatform.Instance.localUser.id;

        WWW _www = new WWW("https://www.googleapis.com/games/v1/players/" + userId + "/leaderboards/YOUR_LEADERBOARD_ID/scores/ALL_TIME");
        yield return _www;
        if (_www.error != null)
        {
            UnityEngine.Debug.Log ("Errror  bad words data   :  " + _www.error);
        }
        else 
        {
            UnityEngine.Debug.Log ("Success  bad words data   :" + _www.text);
        }
    }

    public void OnClickTutorial()
    {
        SceneManager.LoadScene("Tutorial");
    }
	
  

    void ShowUpdate()
    {
        // screens[1] is used as the update popup, so screens needs at least two entries.
        GameManager.Instance.CurrentScreen = screens[1].GetComponent<RectTransform>();
        GameManager.Instance.OnEnableCurrentScreen();
    }
    public void OnClickUpdateYes()
    {
        // The popup is closed before the app leaves for the store page.
        OnClickUpdateNo();
        Application.OpenURL(GameManager.Instance.androidDetails.market_link);
    }
    public void OnClickUpdateNo()
    {
        GameManager.Instance.OnDisableLastScreen();
    }

    public void OnClickExitYes()
    {
        Process.GetCurrentProcess().Kill();
    }

    public void OnClickExitNo()
    {
        GameManager.Instance.OnDisableLastScreen();
    }
	
	
   
    // CALLED WHEN PLAY IS CLICKED FROM HOVER //
    public void OnClickMenuPlay()
    {
        SoundManager.Instance.SND_Button();
        // GetInt returns 0 when "FT" was never saved, so the first play opens the tutorial and
        // later plays open GameScene.
        if (PlayerPrefs.GetInt("FT") == 0)
        {
            SceneManager.LoadScene("Tutorial");
          
        }
        else
        {
            SceneManager.LoadScene("GameScene");
            
        }
        // LoadScene completes on a later frame, so this line still runs and marks the tutorial as
        // seen.
        PlayerPrefs.SetInt("FT", 1);
    }

    //CALLED WHEN LEADERBOARD IS CLICKED FROM HOVER //
    public void OnClickLeaderBoard()
    {
        SoundManager.Instance.SND_Button();
        GameManager.Instance.LoadLeaderboard();
    }

    //CALLED WHEN GPG LEADERBOARD IS CLICKED FROM HOVER //
    public void OnClickGPGLeaderBoard()
    {
        SoundManager.Instance.SND_Button();
        GameManager.Instance.LoadLeaderboard();
    }

    //CALLED WHEN GPG ACHIEVEMENT IS CLICKED FROM HOVER //
    public void OnClickGPGAchievement()
    {
        SoundManager.Instance.SND_Button();
        GameManager.Instance.LoadAchievement();
    }

    //CALLED WHEN LIKE IS CLICKED FROM HOVER //
    public void OnClickMenuLike()
    {
        SoundManager.Instance.SND_Button();
        Application.OpenURL(GameManager.Instance.androidDetails.market_link);
    }

    //CALLED WHEN SHARE IS CLICKED FROM HOVER //
    public void OnClickMenuShare()
    {
        SoundManager.Instance.SND_Button();
        GameManager.Instance.ShareGame();
    }

    //CALLED WHEN MORE GAMES IS CLICKED FROM HOVER //
    public void OnClickMenuMoreGames()
    {
        SoundManager.Instance.SND_Button();
        Application.OpenURL(GameManager.Instance.androidDetails.pub_link);
    }
	public void OnClickSoundOnOff()
    {
        SoundManager.Instance.SND_Button();
        SoundManager.Instance.soundOnOff(SoundHandler);
    }

    public void ShowGlobalLeaderboard()
    {
        Leaderboard.Instance.GetLeaderBoard(1);
    }

    public void OnClickMusicOnOff()
    {
        SoundManager.Instance.SND_Button();
        // The parent of the clicked button is passed to musicOnOff. This needs a current
        // selection, so the handler must be invoked by a UI click.
        GameObject _menu = EventSystem.current.currentSelectedGameObject.transform.parent.gameObject;
        SoundManager.Instance.musicOnOff(_menu);
        // Both music buttons are refreshed so the menu copy and the exit copy agree.
        SoundManager.Instance.toggleMusicButton(MusicHandler);
        SoundManager.Instance.toggleMusicButton(exitMusicHandler);
    }


    public void OnClickSetting()
    {
        SoundManager.Instance.SND_Button();
        // Clicks during the one-second lock are ignored, although the button sound still plays.
        if (bCanClickSetting)
        {
            bCanClickSetting = false;
            int count = SettingsBtnObject.transform.childCount;
            if (!b_isSettingOpen)
            {
                if (_patchSet) { _patchSet.SetActive(true); }

                // Children 0 and 1 are skipped, and every later child is shown and tweened
                // outward.
                for (int i = 2; i < count; i++)
                {
                    SettingsBtnObject.transform.GetChild(i).gameObject.SetActive(true);
                    SettingsBtnObject.transform.GetChild(i).GetComponent<ButtonTween>().MoveForward();
                }

            }
            else
            {
                if (_patchSet) { _patchSet.SetActive(false); }

                for (int i = 2; i < count; i++)
                {
                    SettingsBtnObject.transform.GetChild(i).gameObject.SetActive(true);
                    SettingsBtnObject.transform.GetChild(i).GetComponent<ButtonTween>().MoveBackward();
                }
            }
            // Flipping the flag here makes the next accepted click run the opposite branch.
            b_isSettingOpen = !b_isSettingOpen;
                Invoke("CanClickSetting", 1.0f);
            }
        

    }

    public void HideSettingButtons()
    {
        
        // Does nothing while a toggle is locked, so it cannot cut into a running tween.
        if (SettingsBtnObject && bCanClickSetting)
        {
            if (_patchSet) { _patchSet.SetActive(false); }
            int count = SettingsBtnObject.transform.childCount;
            for (int i = 2; i < count; i++)
            {
                SettingsBtnObject.transform.GetChild(i).gameObject.SetActive(true);
                SettingsBtnObject.transform.GetChild(i).GetComponent<ButtonTween>().MoveBackward();
            }
            b_isSettingOpen = false;
            Invoke("CanClickSetting", 1.0f);

        }

    }

    /// <summary>
    /// Runs by Invoke one second after a toggle and unblocks clicks.
    /// </summary>
    void CanClickSetting()
    {
        bCanClickSetting = true;
    }
}
