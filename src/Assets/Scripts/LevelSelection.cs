/*
 * Runs the level-select and main menu. Start keeps the background music alive across scenes,
 * brings the unlocked count up to LevelNo, restores the mute setting, and shows the chapter's
 * level buttons, unlocking and starring those already reached. Button handlers load scenes, show
 * interstitials, toggle audio, quit and open a link. Progress lives in the PlayerPrefs keys
 * ChapterNo, LevelNo, NoOfLevelsUnlocked plus the chapter, Stars plus the level, and music, the
 * same keys IsLevelCompleted writes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class LevelSelection : MonoBehaviour {
	public GameObject[] Levels;
	public GameObject[] Locks;
	public GameObject[] Stars;
    public static bool lev = false;
    int noOfLevelsUnlocked;
    int chapterNo;

    public GameObject LoadingScreen;

	/// <summary>
	/// Filled in Start with four rows of thirteen values.
	/// </summary>
	public int[,] RewardAmounts;

    /// <summary>
    /// Start replaces this default for chapters 1 to 4.
    /// </summary>
    int NoOfLevelsInChapter = 10;

	public GameObject soundOn;
	public GameObject soundOff;
	/// <summary>
	/// Mirrors the music preference: 0 means sound on and 1 means muted.
	/// </summary>
	int music;

    public GameObject levelsss, mainu;
    public static bool Ifgameover;
    
    public GameObject BGMusic;
    void Start()
    {
        // Keeps BGMusic alive through later scene loads.
        DontDestroyOnLoad(BGMusic);
        chapterNo = PlayerPrefs.GetInt("ChapterNo", 1);
        // Raises the stored unlock count when LevelNo is ahead of it, so LevelNo 4 with 3 unlocked
        // becomes 4. A missing unlock key reads as 0 here.
        if (PlayerPrefs.GetInt("LevelNo", 1) > PlayerPrefs.GetInt("NoOfLevelsUnlocked" + chapterNo))
        {
            PlayerPrefs.SetInt("NoOfLevelsUnlocked" + chapterNo, PlayerPrefs.GetInt("LevelNo", 1));
        }
		music=PlayerPrefs.GetInt("music",0);
		if(music==0)
		{
			AudioListener.volume=1;
			soundOn.gameObject.SetActive(true);
			soundOff.gameObject.SetActive(false);
		}
		else
		{
			AudioListener.volume=0;
			soundOn.gameObject.SetActive(false);
			soundOff.gameObject.SetActive(true);
		}
        RewardAmounts = new int[,] { { 200,500,750,800,1000,1200,1500,1800,2000,2500,2800,3000,3500 }, { 200, 500, 750, 800, 1000, 1200, 1500, 1800, 2000, 2500, 2800, 3000, 3500 }, { 1000,2000,4000,5000,8000,1200,1500,1800,2000,2500,2800,3000,3500 }, { 10000,10000,10000,10000,10000,1200,1500,1800,2000,2500,2800,3000,3500 } };
		noOfLevelsUnlocked = PlayerPrefs.GetInt("NoOfLevelsUnlocked" + chapterNo,1);
		// Chapter 1 has 13 levels and chapters 2 to 4 have 5 each.
		switch (chapterNo) {
		case (1):
			NoOfLevelsInChapter = 13; 
			break;
		case (2):
			NoOfLevelsInChapter = 5;
			break;
        case (3):
            NoOfLevelsInChapter = 5;
                break;
        case (4):
            NoOfLevelsInChapter = 5;
                break;
		}
		// The outer loop shows every level button in the chapter. For each unlocked index k, the
		// inner loop hides lock k, makes button k clickable and lights its stored star count,
		// which defaults to 1. Each star is the first child of child m under Stars[k].
		for (int i = 0; i < NoOfLevelsInChapter; i++) {
			Levels [i].gameObject.SetActive (true);
			for (int k = 0; k < noOfLevelsUnlocked; k++) {
				Locks [k].gameObject.SetActive (false);
				int starsNo = PlayerPrefs.GetInt ("Stars" + (k + 1), 1);
				for (int m = 0; m < starsNo; m++) {
					Stars [k].transform.GetChild (m).transform.GetChild (0).gameObject.SetActive (true);
				}
				Levels [k].GetComponent<Button> ().interactable = true;
			}
		}


		if (Advertisement.isSupported) {
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}
    }

    void Update()
    {
    }

    /// <summary>
    /// Locked levels are ignored. Chapter 1 always loads scene 1 and relies on LevelNo to pick the
    /// level. Chapters 2, 3 and 4 map levels 1 to 5 onto scenes 3 to 7, 8 to 12 and 13 to 17.
    /// Chapter 1 shows an interstitial only on even levels; the other chapters show one every time.
    /// </summary>
    public void StartLevel(int levelNo)
	{
		if (levelNo <= noOfLevelsUnlocked) {
            LoadingScreen.gameObject.SetActive(true);
            switch (chapterNo)
			{
			case (1):
				PlayerPrefs.SetInt ("LevelNo", levelNo);
                    Application.LoadLevel(1);
                if (levelNo % 2 == 0) {
                        AdmobAd.Instance().ShowInterstitialAd();
                    AdmobAd.Instance ().LoadInterstitialAd (true);
                }
				break;
			case (2):
				PlayerPrefs.SetInt ("LevelNo", levelNo);
                    Application.LoadLevel(levelNo + 2);
                        AdmobAd.Instance().ShowInterstitialAd();
                    AdmobAd.Instance ().LoadInterstitialAd (true);
                break;
            case (3):
					PlayerPrefs.SetInt ("LevelNo", levelNo);
                Application.LoadLevel(levelNo + 7);
                        AdmobAd.Instance().ShowInterstitialAd();
                    AdmobAd.Instance ().LoadInterstitialAd (true);
                break;
            case (4):
				    PlayerPrefs.SetInt ("LevelNo", levelNo);
                Application.LoadLevel(levelNo + 12);
                        AdmobAd.Instance().ShowInterstitialAd();
                    AdmobAd.Instance ().LoadInterstitialAd (true);
                break;
            }
		}
    }
    /// <summary>
    /// Back and GamePlay both show the loading screen and load scene 1.
    /// </summary>
    public void Back()
    {
        LoadingScreen.gameObject.SetActive(true);
        Application.LoadLevel(1);
    }
    public void QuitGame()
    {
		Debug.Log ("quit");
        Application.Quit();
		AdmobAd.Instance ().ShowInterstitialAd ();
		AdmobAd.Instance ().LoadInterstitialAd (false);
    }
	/// <summary>
	/// Flips the stored music flag, sets the listener volume to match and swaps the on and off
	/// icons.
	/// </summary>
	public void AudioToggle()
	{
		music=PlayerPrefs.GetInt ("music",0);
		if (music==0) {
			AudioListener.volume = 0;
			PlayerPrefs.SetInt ("music", 1);
			soundOn.gameObject.SetActive (false);
			soundOff.gameObject.SetActive (true);
		} else {
			AudioListener.volume = 1;
			PlayerPrefs.SetInt ("music", 0);
			soundOn.gameObject.SetActive (true);
			soundOff.gameObject.SetActive (false);
		}
	}
    public void GamePlay()
    {
        LoadingScreen.gameObject.SetActive(true);
        Application.LoadLevel(1);
    }
	/// <summary>
	/// Opens whatever link the button passes in.
	/// </summary>
	public void Rateus(string link)
	{
		Application.OpenURL (link);
	}

}
