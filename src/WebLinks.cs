/*
 * Builds store, website and mail URLs for the running platform and current language. Each URL is
 * opened through ParentalGate together with a localized explanation. The const strings are fixed,
 * while Update can replace the static ones at runtime from remote configuration; until that
 * completes, the initial values are used.
 */
using System;
using UnityEngine;

public static class WebLinks
{
	
	public const string ANDROID_DEMO = "market://details?id=com.example.memoryattentionlite";

	
	public const string ANDROID_FULL = "market://details?id=com.example.memoryattention";

	
	/// <summary>
	/// Unlike the const entries, this can be replaced through Update.
	/// </summary>
	public static string FEEDBACK_EMAIL = "feedback@developer.example";

	
	public static string WEBSITE = "https://developer.example/home";

	
	public const string IOS_DEMO = "https://itunes.apple.com/app/memory-games-for-kids-free-4+/id0000000001";

	
	public const string IOS_FULL = "https://itunes.apple.com/app/memory-attention-6-educational/id0000000002";

	
	public const string MAC_FULL = "https://itunes.apple.com/us/app/memory-attention-6-educational/id0000000003";

	
	public const string ANDROID_FULL_WEB = "https://play.google.com/store/apps/details?id=com.example.memoryattention";

	
	public static string ANDROID_MORE_GAMES = "market://search?q=pub:Sample Developer";

	
	public static string IOS_MORE_GAMES = "itms://itunes.apple.com/artist/sample-developer/id0000000000";

	
	public static string MAC_MORE_GAMES = "https://itunes.apple.com/artist/sample-developer/id0000000000?mt=12";

	
	public static string GetBuyFullVersionLabel()
	{
		return LanguageUtils.Get((!ScenesNavigation.UNLOCK_EVERYTHING_IN_DEMO) ? "STR_BUY_FULL_VERSION" : "STR_REMOVE_ADS");
	}

	
	/// <summary>
	/// Android and iOS get the localized full-version listing; every other platform falls back to
	/// the website.
	/// </summary>
	public static void BuyFullVersion()
	{
		string url = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			url = WebLinks.GetLocalizedAndroidListing(WebLinks.ANDROID_FULL);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = WebLinks.GetLocalizedIOSListing(WebLinks.IOS_FULL);
		}
		else
		{
			url = WebLinks.WEBSITE;
		}
		ParentalGate.OpenURLWithExplanation(url, WebLinks.GetBuyFullVersionLabel());
	}

	
	/// <summary>
	/// A demo build links to its own listing. Platforms other than Android and iOS open the website
	/// with the feedback label.
	/// </summary>
	public static void RateGame()
	{
		string url = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			url = WebLinks.GetLocalizedAndroidListing((!GameVersion.DEMO) ? WebLinks.ANDROID_FULL : WebLinks.ANDROID_DEMO);
			ParentalGate.OpenURLWithExplanation(url, LanguageUtils.Get("STR_RATE_GAME"));
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = WebLinks.GetLocalizedIOSListing((!GameVersion.DEMO) ? WebLinks.IOS_FULL : WebLinks.IOS_DEMO);
			ParentalGate.OpenURLWithExplanation(url, LanguageUtils.Get("STR_RATE_GAME"));
		}
		else
		{
			ParentalGate.OpenURLWithExplanation(WebLinks.WEBSITE, LanguageUtils.Get("STR_SEND_FEEDBACK"));
		}
	}

	
	/// <summary>
	/// Unlike the other links, this one gives macOS its own listing.
	/// </summary>
	public static void OpenMoreGames()
	{
		string url = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			url = WebLinks.GetLocalizedAndroidListing(WebLinks.ANDROID_MORE_GAMES);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = WebLinks.GetLocalizedIOSListing(WebLinks.IOS_MORE_GAMES);
		}
		else if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			url = WebLinks.GetLocalizedMacListing(WebLinks.MAC_MORE_GAMES);
		}
		else
		{
			url = WebLinks.WEBSITE;
		}
		ParentalGate.OpenURLWithExplanation(url, LanguageUtils.Get("STR_MORE_GAMES"));
	}

	
	/// <summary>
	/// On phones, composes a mailto link with the escaped address, the localized title as subject
	/// and a localized stub as body; elsewhere it opens the website.
	/// </summary>
	public static void SendFeedback()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string email = WebLinks.EscapeURLForMobile(WebLinks.FEEDBACK_EMAIL);
			string subject = WebLinks.EscapeURLForMobile(LanguageUtils.Get("STR_GAME_TITLE"));
			string body = WebLinks.EscapeURLForMobile(LanguageUtils.Get("STR_FEEDBACK_EMAIL_STUB"));
			ParentalGate.OpenURLWithExplanation("mailto:" + email + "?subject=" + subject + "&body=" + body, LanguageUtils.Get("STR_SEND_FEEDBACK"));
		}
		else
		{
			ParentalGate.OpenURLWithExplanation(WebLinks.WEBSITE, LanguageUtils.Get("STR_SEND_FEEDBACK"));
		}
	}

	
	private static string EscapeURLForMobile(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	
	/// <summary>
	/// Appends a language parameter for RU; this relies on the listing URL already having a query
	/// string.
	/// </summary>
	private static string GetLocalizedAndroidListing(string googlePlayURL)
	{
		if (Language.CurrentLanguage() == LanguageCode.RU)
		{
			return googlePlayURL + "&hl=ru";
		}
		return googlePlayURL;
	}

	
	/// <summary>
	/// Replace returns the string unchanged when the prefix is absent, so URLs of any other form
	/// are not localized.
	/// </summary>
	private static string GetLocalizedIOSListing(string appStoreURL)
	{
		if (Language.CurrentLanguage() == LanguageCode.RU)
		{
			return appStoreURL.Replace("https://itunes.apple.com/app", "https://itunes.apple.com/ru/app");
		}
		return appStoreURL;
	}

	
	private static string GetLocalizedMacListing(string appStoreURL)
	{
		if (Language.CurrentLanguage() == LanguageCode.RU)
		{
			return appStoreURL.Replace("https://itunes.apple.com/app", "https://itunes.apple.com/ru/app");
		}
		return appStoreURL;
	}

	
	/// <summary>
	/// The label is drawn after the empty-text button so it appears on top, inset by 8 units on
	/// each side.
	/// </summary>
	public static void DrawMoreGamesButton()
	{
		if (GUIUtils.DrawButton(GUIUtils.MakeRect(-128f, -52f, 124f, 48f), string.Empty, CustomStyle.BTN_4_1))
		{
			WebLinks.OpenMoreGames();
		}
		GUIUtils.DrawLabelCentered(GUIUtils.MakeRect(-120f, -52f, 108f, 48f), LanguageUtils.Get("STR_MORE_GAMES"));
	}

	
	/// <summary>
	/// Starts an asynchronous lookup for each replaceable link, passing the current value as the
	/// default; each callback overwrites its field when the value arrives. The MonoBehaviour is
	/// handed on to ConfigLoader.
	/// </summary>
	public static void Update(MonoBehaviour monoBehavior)
	{
		ConfigLoader.GetValueForKeyAsync("FEEDBACK_EMAIL", WebLinks.FEEDBACK_EMAIL, delegate(string value)
		{
			WebLinks.FEEDBACK_EMAIL = value;
		}, monoBehavior);
		ConfigLoader.GetValueForKeyAsync("WEBSITE", WebLinks.WEBSITE, delegate(string value)
		{
			WebLinks.WEBSITE = value;
		}, monoBehavior);
		ConfigLoader.GetValueForKeyAsync("ANDROID_MORE_GAMES", WebLinks.ANDROID_MORE_GAMES, delegate(string value)
		{
			WebLinks.ANDROID_MORE_GAMES = value;
		}, monoBehavior);
		ConfigLoader.GetValueForKeyAsync("IOS_MORE_GAMES", WebLinks.IOS_MORE_GAMES, delegate(string value)
		{
			WebLinks.IOS_MORE_GAMES = value;
		}, monoBehavior);
		ConfigLoader.GetValueForKeyAsync("MAC_MORE_GAMES", WebLinks.MAC_MORE_GAMES, delegate(string value)
		{
			WebLinks.MAC_MORE_GAMES = value;
		}, monoBehavior);
	}
}
