// Stand-ins for the Unity Ads, AdMob and Google Analytics plug-ins, not the plug-ins: no ad network and no
// analytics service; they print what they would show or send.
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public System.Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported = true;
		public static bool isInitialized { get; private set; }

		// How a video ends: played to its end unless a test sets another result.
		public static ShowResult result = ShowResult.Finished;

		public static void Initialize(string gameId, bool testMode) => isInitialized = true;

		public static bool IsReady(string zone = null) => isInitialized;

		public static void Show(string zone = null, ShowOptions options = null)
		{
			Debug.Log("Unity Ads: " + (zone ?? "video") + " " + result);
			// The result returns inside Show here; Unity Ads reports it after the video closes.
			options?.resultCallback?.Invoke(result);
		}
	}
}

public class AdmobAd
{
	static AdmobAd instance;
	bool loaded;

	public static AdmobAd Instance() => instance ??= new AdmobAd();

	// The plug-in's flag has no meaning here: the ad loads either way.
	public void LoadInterstitialAd(bool flag) => loaded = true;

	public void ShowInterstitialAd()
	{
		if (loaded)
			Debug.Log("AdMob: interstitial shown");
		loaded = false;
	}
}

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title) => Debug.Log("Analytics: screen " + title);
}
