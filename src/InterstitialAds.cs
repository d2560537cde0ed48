using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

/// <summary>
/// Interstitial singleton kept across scenes; the ad state is static and shared by the static Show
/// methods.
/// </summary>
public class InterstitialAds : MonoBehaviour {
		
	private static InterstitialAds instance;

	private const string ADMOB_INTERSTITIAL_ID_ANDROID = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";
	private const string ADMOB_INTERSTITIAL_ID_IOS = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";

	private static string adMobInterstitialID = string.Empty;

	private static InterstitialAd adMobInterstitial;
	private static float timestampLastInterstitialShown = 0;

	void Awake () {
		if (null == instance) { // No Singleton yet
			// Do not destroy when another Scene loads
			DontDestroyOnLoad(this.gameObject);
			instance = this;
		} else { // Singleton is already present
			// Since Ads are not a visual component, we don't have to remain there in order to be visible. Destroy the object immediately
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		if (instance != this) { // !Singleton, no initialization!. All singleton-marked banners will also sit in Start() and see that (which is why we use the Singleton at all). 
			return;
		}
		ConfigLoader.GetValueForKeyAsync("ADMOB_INTERSTITIAL_ID_ANDROID", ADMOB_INTERSTITIAL_ID_ANDROID, InitInterstitial, this);
	}

	/// <summary>
	/// Preloads only on Android and iOS; elsewhere adMobInterstitial stays null and Show does
	/// nothing.
	/// </summary>
	void InitInterstitial(string id) {
		adMobInterstitialID = id;
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) {
			Preload();
		}
	}

	/// <summary>
	/// Does nothing if no ad has loaded yet.
	/// </summary>
	public static void Show() {
		if (adMobInterstitial != null) {
			if (adMobInterstitial.IsLoaded()) {
				adMobInterstitial.Show();
			}
		}
	}
	
	private static void Preload() {
		Debug.Log("Preloading AdMob Interstitial");
		adMobInterstitial = new InterstitialAd(adMobInterstitialID);
		
		// After each close the ad is destroyed and a fresh one requested, so one is kept loaded
		// for the next Show.
		adMobInterstitial.OnAdClosed += delegate {
			Debug.Log("AdMob Interstitial OnAdClosed");
			if (adMobInterstitial != null) {
				adMobInterstitial.Destroy();
				adMobInterstitial = null;
			}
			Preload();
		};
		
		// Create an ad request.
		AdRequest request = new AdRequest.Builder()
			// Add keywords to be used in ad targeting.
			.AddKeyword("kids")
				.AddKeyword("moms")
				.AddKeyword("girls")
				.AddKeyword("boys")
				.AddKeyword("children")
				.AddKeyword("parents")
				.AddKeyword("education")
				.AddKeyword("school")
				.AddKeyword("kindergarten")
				.AddKeyword("toddlers")
				.AddKeyword("games")
				.AddKeyword("game")
				.TagForChildDirectedTreatment(true)
				.Build();
		
		adMobInterstitial.LoadAd(request);
	}

	public static void ShowSometimes() {
		// At most one attempt per 60 seconds of game time; the timestamp moves even when no ad was
		// loaded.
		if (Time.time - timestampLastInterstitialShown > 60) {
			Show();
			timestampLastInterstitialShown = Time.time;
		}
	}

	public static void ShowSometimesAfterDelay(float delaySecs) {
		// Silently skipped while no singleton exists.
		if (null != instance) {
			instance.StartCoroutine(instance.ShowSometimesAfterDelayCoroutine(delaySecs));
		}
	}
	private IEnumerator ShowSometimesAfterDelayCoroutine(float delaySecs) {
		yield return new WaitForSeconds(delaySecs);
		ShowSometimes();
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
			if (adMobInterstitial != null) {
				adMobInterstitial.Destroy();
				adMobInterstitial = null;
			}
		}
	}
}
