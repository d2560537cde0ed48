/*
 * Maps language codes to display data and answers questions about the current language. The table
 * is a static dictionary built on the first read of Languages. Each lookup uses the string form of
 * Language.CurrentLanguage() as the key, so that string must match a key set in
 * InitLanguageExtData. Text lookups go straight to Language.Get.
 */
using System.Collections.Generic;

public static class LanguageUtils
{
	/// <summary>
	/// Returns false whatever the current language is.
	/// </summary>
	public static bool IsCurrentLanguageRightToLeft()
	{
		return false;
	}

	/// <summary>
	/// The Dictionary indexer throws KeyNotFoundException when the current language's string is not
	/// a key added in InitLanguageExtData.
	/// </summary>
	public static string GetCurLanguageIndigenousName()
	{
		return Languages[Language.CurrentLanguage().ToString()].IndigenousName;
	}
	
	/// <summary>
	/// Returns whatever Language.Get returns for the id, with no lookup of its own.
	/// </summary>
	public static string Get(string stringId)
	{
		return Language.Get(stringId);
	}
	
    /// <summary>
    /// A struct, so reading an entry through Languages yields a copy, and changing its fields
    /// leaves the table unchanged.
    /// </summary>
    public struct LanguageExtData
    {
        public string name;
        public string indigenousName;
        /// <summary>
        /// Values are mostly ten apart, which leaves room for entries such as PT_BR at 49, between
        /// ES at 40 and PT at 50, and ZH at 81 just after JA at 80.
        /// </summary>
        public int marketingRank;
        public bool fontHasIt;		// true if the game's default font supports the rendering of that lang

		public string IndigenousName{get{return indigenousName;}}
    }

	/// <summary>
	/// Null until the first read of Languages fills it; later reads return the same dictionary.
	/// </summary>
	private static Dictionary<string, LanguageExtData> languagesExtData;

	public static Dictionary<string, LanguageExtData> Languages
	{
		get
		{
			if(null == languagesExtData)
			{
				InitLanguageExtData();
			}
			return languagesExtData;
		}
	}

    /// <summary>
    /// Entries are set through the indexer, so a repeated key would replace the earlier entry
    /// instead of throwing. Insertion order is not rank order, so code that needs the ranking has
    /// to sort by marketingRank itself.
    /// </summary>
    private static void InitLanguageExtData()
    {
		languagesExtData = new Dictionary<string, LanguageExtData>();
		
        languagesExtData["EN"] = new LanguageExtData() { name = "English", indigenousName = "English", marketingRank = 0, fontHasIt = true };
        languagesExtData["RU"] = new LanguageExtData() { name = "Russian", indigenousName = "Русский", marketingRank = 10, fontHasIt = true };
        languagesExtData["DE"] = new LanguageExtData() { name = "German", indigenousName = "Deutsch", marketingRank = 20, fontHasIt = true };
        languagesExtData["FR"] = new LanguageExtData() { name = "French", indigenousName = "Français", marketingRank = 30, fontHasIt = true };
        languagesExtData["ES"] = new LanguageExtData() { name = "Spanish", indigenousName = "Español", marketingRank = 40, fontHasIt = true };
        languagesExtData["PT"] = new LanguageExtData() { name = "Portuguese", indigenousName = "Português", marketingRank = 50, fontHasIt = true };
        languagesExtData["IT"] = new LanguageExtData() { name = "Italian", indigenousName = "Italiano", marketingRank = 60, fontHasIt = true };
        languagesExtData["NL"] = new LanguageExtData() { name = "Dutch", indigenousName = "Nederlands", marketingRank = 70, fontHasIt = true };
        // JA, ZH, ZH_TW, KO, HI, TH and EL are the entries with fontHasIt false, so
        // IsCurrentLanguageSafelySupported reports false for them.
        languagesExtData["JA"] = new LanguageExtData() { name = "Japanese", indigenousName = "日本語", marketingRank = 80, fontHasIt = false };
        languagesExtData["SV"] = new LanguageExtData() { name = "Swedish", indigenousName = "Svenska", marketingRank = 90, fontHasIt = true };
        languagesExtData["NO"] = new LanguageExtData() { name = "Norwegian", indigenousName = "Norsk", marketingRank = 100, fontHasIt = true };
        languagesExtData["DA"] = new LanguageExtData() { name = "Danish", indigenousName = "Dansk", marketingRank = 110, fontHasIt = true };
        languagesExtData["PL"] = new LanguageExtData() { name = "Polish", indigenousName = "Polski", marketingRank = 120, fontHasIt = true };
        languagesExtData["CS"] = new LanguageExtData() { name = "Czech", indigenousName = "Čeština", marketingRank = 130, fontHasIt = true };
        languagesExtData["TR"] = new LanguageExtData() { name = "Turkish", indigenousName = "Türkçe", marketingRank = 140, fontHasIt = true };
        languagesExtData["PT_BR"] = new LanguageExtData() { name = "Brazilian", indigenousName = "Brasileiro", marketingRank = 49, fontHasIt = true };
        languagesExtData["ZH"] = new LanguageExtData() { name = "Chinese", indigenousName = "中文", marketingRank = 81, fontHasIt = false };
        languagesExtData["ZH_TW"] = new LanguageExtData() { name = "Taiwan", indigenousName = "中文台灣", marketingRank = 82, fontHasIt = false };
        languagesExtData["KO"] = new LanguageExtData() { name = "Korean", indigenousName = "한국어", marketingRank = 150, fontHasIt = false };
        languagesExtData["HI"] = new LanguageExtData() { name = "Hindi", indigenousName = "हिन्दी", marketingRank = 151, fontHasIt = false };
        languagesExtData["FI"] = new LanguageExtData() { name = "Finnish", indigenousName = "Suomi", marketingRank = 111, fontHasIt = true };
        languagesExtData["RO"] = new LanguageExtData() { name = "Romanian", indigenousName = "Română", marketingRank = 131, fontHasIt = true };
        languagesExtData["HU"] = new LanguageExtData() { name = "Hungarian", indigenousName = "Magyar", marketingRank = 132, fontHasIt = true };
        languagesExtData["IN"] = new LanguageExtData() { name = "Indonesian", indigenousName = "Indonesia", marketingRank = 220, fontHasIt = true };
        languagesExtData["MS"] = new LanguageExtData() { name = "Malay", indigenousName = "Melayu", marketingRank = 230, fontHasIt = true };
        languagesExtData["TH"] = new LanguageExtData() { name = "Thai", indigenousName = "ภาษาไทย", marketingRank = 260, fontHasIt = false };
        languagesExtData["EL"] = new LanguageExtData() { name = "Greek", indigenousName = "Ελληνικά", marketingRank = 270, fontHasIt = false };
        languagesExtData["BG"] = new LanguageExtData() { name = "Bulgarian", indigenousName = "Български", marketingRank = 280, fontHasIt = true };
        languagesExtData["UK"] = new LanguageExtData() { name = "Ukrainian", indigenousName = "Українська", marketingRank = 290, fontHasIt = true };
        languagesExtData["ET"] = new LanguageExtData() { name = "Estonial", indigenousName = "Eesti", marketingRank = 310, fontHasIt = true };
        languagesExtData["LV"] = new LanguageExtData() { name = "Latvian", indigenousName = "Latviešu", marketingRank = 320, fontHasIt = true };
        languagesExtData["LT"] = new LanguageExtData() { name = "Lithuanian", indigenousName = "Lietuvių", marketingRank = 330, fontHasIt = true };
        languagesExtData["SR"] = new LanguageExtData() { name = "Serbian", indigenousName = "Српски", marketingRank = 340, fontHasIt = true };
        languagesExtData["SH"] = new LanguageExtData() { name = "Serbo-croatian", indigenousName = "Srpski", marketingRank = 341, fontHasIt = true };
        languagesExtData["HR"] = new LanguageExtData() { name = "Croatian", indigenousName = "Hrvatski", marketingRank = 350, fontHasIt = true };
        languagesExtData["SK"] = new LanguageExtData() { name = "Slovak", indigenousName = "Slovenčina", marketingRank = 360, fontHasIt = true };
        languagesExtData["SL"] = new LanguageExtData() { name = "Slovenian", indigenousName = "Slovenščina", marketingRank = 370, fontHasIt = true };
        languagesExtData["AF"] = new LanguageExtData() { name = "Afrikaans", indigenousName = "Afrikaans", marketingRank = 390, fontHasIt = true };
        languagesExtData["VI"] = new LanguageExtData() { name = "Vietnamese", indigenousName = "Tiếng Việt", marketingRank = 240, fontHasIt = true };
    }

	/// <summary>
	/// Throws in the same way as GetCurLanguageIndigenousName when the current code has no entry.
	/// </summary>
	public static bool IsCurrentLanguageSafelySupported()
    {
    	return Languages[Language.CurrentLanguage().ToString()].fontHasIt;
	}
}
