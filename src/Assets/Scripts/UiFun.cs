/*
 * The menu logs its screen and preloads an interstitial ad. Play and New both load scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class UiFun : MonoBehaviour {
    
    void Start()
    {
        if (GoogleAnalytics.instance)
            GoogleAnalytics.instance.LogScreen("Menu");
        AdmobAd.Instance().LoadInterstitialAd(true);
    }
    public void Play()
    {
        
        Application.LoadLevel(1);
    }
    public void New()
    {
        // New first erases every saved key, including level progress.
        PlayerPrefs.DeleteAll();
        Application.LoadLevel(1);
    }

}
