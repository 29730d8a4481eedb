/*
 * Decides how a level ends. A trigger counts ice cubes inside it, and once the count passes
 * CubesToFill it marks completion, saves stars, unlocks and advances the level, and schedules ads
 * and the completion panel. Each frame, Update turns the remaining LineLimit into the ink bar and
 * star rating. It also enables gravity here and on Rbies once DropCubes is set, and shows the
 * game-over panel when GameOver is raised. The static LineLimit, LevelCompleted and GameOver are
 * shared with DrawLine2D and reset in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
public class IsLevelCompleted : MonoBehaviour {
    public Transform location;

    /// <summary>
    /// Counts IceCubes-tagged colliders currently inside the trigger: entering adds one and leaving
    /// subtracts one.
    /// </summary>
    int NumOfCubes;

    public int CubesToFill =30;

    /// <summary>
    /// Static ink budget: Awake sets it to DotsCount, and DrawLine2D takes one per accepted point.
    /// </summary>
    public static int LineLimit = 100;

    public static bool LevelCompleted;

    public static bool GameOver;

    public GameObject LevelCompletePanel;

    public GameObject GameOverPanel;

    public AudioSource cubes;

    public int LastMissionIndex = 76;

    public GameObject timer;

    public GameObject LevelText;

	public int DotsCount = 100;

	public SpriteRenderer Emoji;

	public Sprite HappyEmojy;

	public Sprite WonderEmojy;

	public Rigidbody2D[] Rbies;

	public Text BarPercentage;

	public Image LineBar;

	public GameObject[] GamePlaystars;

	public GameObject[] LevelCompletionStars;

	/// <summary>
	/// Update lowers the rating as ink is used, and ShowStar later counts it down to reveal that
	/// many stars.
	/// </summary>
	int StarsCount = 3;

	int StarIndex = 0;

	void Awake ()
	{
		LineLimit = DotsCount;
		if (Advertisement.isSupported) {
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}
		LevelCompleted = false;
		GameOver = false;
	}
    void ShowAds()
    {
       
		// No ad half the time. Otherwise a 1-in-20 draw tries Unity Ads first, falling back to an
		// AdMob interstitial, and every other case shows the interstitial and reloads it.
		int Ad = Random.Range (0, 2);
		if (Ad == 1) {
			int systemAd=Random.Range(0,20);
			if(systemAd==12)
			{
				if (Advertisement.IsReady () && Advertisement.isInitialized) {
					Advertisement.Show ();
					Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
				} else {
					AdmobAd.Instance ().ShowInterstitialAd ();
					AdmobAd.Instance ().LoadInterstitialAd (true);
				}
			}
			else
			{
				AdmobAd.Instance ().ShowInterstitialAd ();
				AdmobAd.Instance ().LoadInterstitialAd (true);
			}
		}
    }

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "IceCubes") {
			cubes.Play ();
			NumOfCubes++;
			// Strictly greater than CubesToFill, so with 30 it is the 31st cube that completes the
			// level.
			if (NumOfCubes > CubesToFill && !LevelCompleted && !GameOver) {
				Emoji.sprite = HappyEmojy;
				// Skipped in scene index 0 and on the mission numbered LastMissionIndex.
				if (Application.loadedLevel != 0 && PlayerPrefs.GetInt ("LevelNo") != LastMissionIndex) {
					Invoke ("ShowAds", 1.5f);
					timer.SetActive (false);

					LevelCompleted = true;
					LevelText.SetActive (false);
					// The stored rating for a level only ever rises; a missing key reads as 1.
					if (PlayerPrefs.GetInt ("Stars" + PlayerPrefs.GetInt ("LevelNo", 1), 1) < StarsCount) {
						PlayerPrefs.SetInt ("Stars" + PlayerPrefs.GetInt ("LevelNo", 1), StarsCount);
					}
					Invoke ("DelayComplete", 1.5f);
					int chapterNo = PlayerPrefs.GetInt ("ChapterNo", 1);
					// Unlocks the next level only when the current one is the highest unlocked in
					// this chapter.
					if (PlayerPrefs.GetInt ("LevelNo", 1) == PlayerPrefs.GetInt ("NoOfLevelsUnlocked" + chapterNo, 1)) {
						PlayerPrefs.SetInt ("NoOfLevelsUnlocked" + chapterNo, PlayerPrefs.GetInt ("LevelNo", 1) + 1);
					}
					// LevelNo is advanced last, after the keys above are written under the old
					// number.
					PlayerPrefs.SetInt ("LevelNo", PlayerPrefs.GetInt ("LevelNo", 1) + 1);
				}
			}
		}
	}
	void DelayComplete()
	{
		Invoke ("ShowStar", 1f);
		LevelCompletePanel.SetActive (true);
	}

	/// <summary>
	/// Reveals one star every half second until StarsCount reaches 0. With a rating of 2, stars 0
	/// and 1 appear.
	/// </summary>
	void ShowStar()
	{
		LevelCompletionStars [StarIndex].SetActive (true);
		StarsCount--;
		StarIndex++;
		if (StarsCount > 0) {
			Invoke ("ShowStar", 0.5f);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.tag == "IceCubes") {
			NumOfCubes--;
		}
	}
	void Update ()
	{
		// For example, LineLimit 50 of DotsCount 100 gives 0.5, shown as "50%", which falls in the
		// two-star band below.
		LineBar.fillAmount = (float)LineLimit / DotsCount;
		BarPercentage.text = "" + (LineBar.fillAmount * 100).ToString ("F0") + "%";

		if (!LevelCompleted) {
			if (LineBar.fillAmount < 0.66 && LineBar.fillAmount >0.33) {
				GamePlaystars [2].SetActive (false);
				StarsCount = 2;
			} else if(LineBar.fillAmount < 0.33){
				GamePlaystars [1].SetActive (false);
				GamePlaystars [2].SetActive (false);
				StarsCount = 1;
			}
		}
		// Setting gravityScale to 1 makes the check fail afterwards, so this block runs only once.
		if (MissionManagement.DropCubes && GetComponent<Rigidbody2D>().gravityScale == 0) {
			Emoji.sprite = WonderEmojy;
			GetComponent<Rigidbody2D>().gravityScale = 1;
			foreach (Rigidbody2D rb in Rbies) {
				rb.gravityScale = 1;
			}
		}
		// Checking activeInHierarchy stops the ad from being scheduled again on every frame after
		// the panel opens.
		if (GameOver && !GameOverPanel.activeInHierarchy && PlayerPrefs.GetInt("LevelNo") != LastMissionIndex && !LevelCompleted) {
			Invoke ("ShowAds", 1f);
			GameOverPanel.SetActive (true);
		}
	}
}
