/*
 * Runs a level scene: Start reads the saved level number, shows that level's mission objects and
 * title, and Update shows its cubes once the static DropCubes flag is set. Every button handler
 * ends by loading a scene, so moving between levels works only through the "LevelNo" and
 * per-chapter "NoOfLevelsUnlocked" PlayerPrefs keys, which Start reads again after the reload.
 * ShowUnityAd controls advancing: at the highest unlocked level a finished rewarded ad unlocks the
 * next level, otherwise the level number simply goes up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MissionManagement : MonoBehaviour {
    public GameObject[] MissionStuff;
    public GameObject[] cubes;
    public static bool DropCubes = false;
    int LevelNo;
    public Text LevelText;
    public AudioClip BgMusic;
    void Start()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        }
        GameObject.Find("BgMusic").GetComponent<AudioSource>().clip = BgMusic;
        // DropCubes is static and keeps its value across scene reloads, so it is cleared here or
        // the new level's cubes would appear at once.
        DropCubes = false;
        LevelNo = PlayerPrefs.GetInt("LevelNo", 1);
        LevelText.text = "Level " + LevelNo;
        // Levels count from 1, so level 1 activates MissionStuff[0] and the array needs one entry
        // per level.
        MissionStuff[LevelNo - 1].SetActive(true);
        if (GoogleAnalytics.instance)
            GoogleAnalytics.instance.LogScreen("Playing " + LevelNo + " Level");
        }
    void Update()
    {
        if (DropCubes)
            cubes[LevelNo - 1].SetActive(true);
    }
    public void Restart()
    {
        if (IsLevelCompleted.LevelCompleted)
        {
            Retry();
        }
        else
            Application.LoadLevel(Application.loadedLevel);
    }
    public void Next()
    {
        Application.LoadLevel(Application.loadedLevel );
    }

    public void Rate(string link)
    {
        Application.OpenURL(link);
    }
    public void Home()
    {
        Destroy(GameObject.Find("BgMusic"));
        Application.LoadLevel(0);
    }
    public void Retry()
    {
        // Lowers the stored level by one before reloading, e.g. 4 becomes 3.
        PlayerPrefs.SetInt("LevelNo", PlayerPrefs.GetInt("LevelNo", 1)-1);
        Application.LoadLevel(Application.loadedLevel);

    }

    public void ShowUnityAd(string zone = "rewardedVideo")
    {
        // Example: in chapter 1 with LevelNo 3 and NoOfLevelsUnlocked1 also 3, the ad path runs;
        // with LevelNo 2 the else branch sets it to 3.
        if (PlayerPrefs.GetInt("LevelNo", 1) == PlayerPrefs.GetInt("NoOfLevelsUnlocked" + PlayerPrefs.GetInt("ChapterNo", 1), 1))
        {


            ShowOptions options = new ShowOptions();
            options.resultCallback = AdCallbackHandler;


            if (Advertisement.IsReady(zone) && Advertisement.isInitialized)
            {
                Advertisement.Show(zone, options);
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
            }
            else
            {

                Application.LoadLevel(Application.loadedLevel);
            }
        }
        else {
            PlayerPrefs.SetInt("LevelNo", PlayerPrefs.GetInt("LevelNo", 1) + 1);
            Application.LoadLevel(Application.loadedLevel);
        }

    }

    private void AdCallbackHandler(ShowResult optionsResult)
    {

        switch (optionsResult)
        {


            case ShowResult.Finished:
                // A finished ad at the highest unlocked level raises the unlock count, e.g. from 3
                // to 4, before the level number advances.
                if (PlayerPrefs.GetInt("LevelNo", 1) == PlayerPrefs.GetInt("NoOfLevelsUnlocked" + PlayerPrefs.GetInt("ChapterNo", 1), 1))
                {
                    PlayerPrefs.SetInt("NoOfLevelsUnlocked" + PlayerPrefs.GetInt("ChapterNo", 1), PlayerPrefs.GetInt("LevelNo", 1) + 1);
                }

                PlayerPrefs.SetInt("LevelNo", PlayerPrefs.GetInt("LevelNo", 1) + 1);
                Application.LoadLevel(Application.loadedLevel);
                break;
                

            case ShowResult.Skipped:
                Application.LoadLevel(Application.loadedLevel);
                Debug.Log("Ad Skipped");
                break;


            case ShowResult.Failed:
                Application.LoadLevel(Application.loadedLevel);
                Debug.Log("Ad failed");
                break;


        }
    }

}
