using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Banner singleton that survives scene loads; duplicates destroy themselves in Awake.
/// </summary>
public class BannerAds : MonoBehaviour {
	private static BannerAds instance = null;

	private const string ADMOB_BANNER_ID_ANDROID = "YOUR_ADMOB_BANNER_ID_ANDROID";
	private const string ADMOB_BANNER_ID_IOS = "YOUR_ADMOB_BANNER_ID_IOS";

	private BannerView bannerView;

	// ------------------------------------------------------------------------
	// MonoBehaviour messages
	// ------------------------------------------------------------------------
	
	void Awake () {
		if (null == instance) { // No Singleton yet
			instance = this;
			
			// Do not destroy when another Scene loads
			DontDestroyOnLoad(this.gameObject);
		} else { // Singleton is already present
			// Since Ads are not a visual component, we don't have to remain there in order to be visible. Destroy the object immediately
			Destroy(this.gameObject);
		}
	}
	
	void OnGUI() {
		GUI.skin = Assets.Instance.guiSkin;
		
		// GUI should be visible on all scenes, hence depth = -10 to display it above everything (higher values mean more distant)
		GUI.depth = -10;
		
		if (GUIUtils.DrawButton(GUIUtils.MakeRect(-80, 0, 80, 50), LanguageUtils.Get("STR_REMOVE_ADS"), CustomStyle.BTN_4_1)) {
			WebLinks.BuyFullVersion();
		}
	}

	/// <summary>
	/// Returns 1 on any platform other than Android.
	/// </summary>
	float GetAndroidDisplayDensity() {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaClass cls_DisplayMetrics = new AndroidJavaClass("android.util.DisplayMetrics");
			AndroidJavaObject obj_DisplayMetrics = new AndroidJavaObject("android.util.DisplayMetrics");
			AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject obj_WindowManager = obj_Activity.Call<AndroidJavaObject>("getWindowManager");
			AndroidJavaObject obj_Display = obj_WindowManager.Call<AndroidJavaObject>("getDefaultDisplay");

			obj_Display.Call("getMetrics", obj_DisplayMetrics);

			// On 375dp wide devices density = 2
			return obj_DisplayMetrics.Get<float>("density");
		}
		return 1; // Default
	}

	/// <summary>
	/// Only the surviving instance requests the ad id; duplicates are already scheduled for
	/// destruction.
	/// </summary>
	void Start() {
		if (instance != this) { // !Singleton, no initialization!. All singleton-marked banners will also sit in Start() and see that (which is why we use the Singleton at all). 
			return;
		}
		ConfigLoader.GetValueForKeyAsync("ADMOB_BANNER_ID_ANDROID", ADMOB_BANNER_ID_ANDROID, CreateBanner, this);
	}

	void CreateBanner(string id) {
		AdSize adSize = AdSize.Banner;

		// dpi = 240, DisplayMetrics.density = 1.5 (device dp = 240x400)
		// dpi = 320, DisplayMetrics.density = 2.0 (device dp = 320x533)
		float density = GetAndroidDisplayDensity();

		// Size in dp from a 320x50 base scaled by GUIScale and divided by density, e.g. scale 2 at
		// density 2 keeps 320x50.
		adSize = new AdSize((int)(320 * GUIScale.Scale / (density)), (int)(50 * GUIScale.Scale / (density)));

		// 320x50 pixels at density 1 on 320x533dp screen (dpi=160) => 100% width and 6% height
		// 720x75 pixels at density 2.25 on 320x533dp screen (dpi=360) => 100% width and 6% height
		// 481x?? pixels at density 1.5 on 320x533dp screen (dpi=240) => 'bigger' width and 6% height
		// color density = dpi/density effectively
		// dots density = dpi

		// AdPosition Top, Bottom are the only static positions (use SetPosition to set an other AdPosition after the object is created, or another constructor where you specify x and y pos)
		bannerView = new BannerView(id, adSize, AdPosition.Top);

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

		// Load the banner with the request.
		bannerView.LoadAd(request);
	}

	/// <summary>
	/// Only the singleton owns bannerView, so only it releases it and clears the static.
	/// </summary>
	void OnDestroy() {
		if (instance == this) {
			instance = null;
			if (bannerView != null) {
				bannerView.Destroy();
				bannerView = null;
			}
		}
	}
}
