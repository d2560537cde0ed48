using UnityEngine;

// A component that contains voiceover AudioClips (one per language) and plays that one, 
// that is in the currently selected language (Language.CurrentLanguage)
public class LocalizedVoiceover : MonoBehaviour {
	
	/// <summary>
	/// One clip per language; an unassigned clip means silence for that language.
	/// </summary>
	public AudioClip EN; // English
	
	public AudioClip RU; // Russian	
	public AudioClip DE; // German
	
	public AudioClip FR; // French
	
	public AudioClip ES; // Spanish
	public AudioClip PT; // Portuguese
	
	public AudioClip ZH; // Chinese
	public AudioClip JA; // Japanese
	public AudioClip KO; // Korean
	
	public AudioClip AR; // Arabic
	public AudioClip NL; // Dutch
	public AudioClip IT; // Italian
	public AudioClip SV; // Swedish
	public AudioClip HI; // Hindi
	
	public AudioClip UK; // Ukrainian
	public AudioClip BE; // Belarusian
	public AudioClip NO; // Norwegian
	public AudioClip FI; // Finnish
	public AudioClip DA; // Danish
	public AudioClip TR; // Turkish
	public AudioClip PL; // Polish
	public AudioClip RO; // Romanian
	public AudioClip HU; // Hungarian
	public AudioClip CS; // Czech
	
	public AudioClip IN; // Indonesian
	public AudioClip MS; // Malay
	public AudioClip FA; // Persian
	public AudioClip HE; // Hebrew
	public AudioClip EL; // Greek    
	public AudioClip TH; // Thai
	public AudioClip BG; // Bulgarian
	public AudioClip ET; // Estonian
	public AudioClip LA; // Latvian   
	public AudioClip LT; // Lithuanian
	public AudioClip SH; // Serbo-Croatian
	public AudioClip UR; // Urdu
	
	public void Say(AudioSource audio) {
		if (!IS_ENABLED) {
			return;
		}

		LanguageCode language = Language.CurrentLanguage();
		AudioClip clip = null;
		switch(language) {
		case LanguageCode.EN:
			clip = EN;
			break;
		case LanguageCode.RU:
			clip = RU;
			break;
		case LanguageCode.DE:
			clip = DE;
			break;
		case LanguageCode.FR:
			clip = FR;
			break;
		case LanguageCode.ES:
			clip = ES;
			break;
		case LanguageCode.PT:
			clip = PT;
			break;
		case LanguageCode.ZH:
			clip = ZH;
			break;
		case LanguageCode.JA:
			clip = JA;
			break;
		case LanguageCode.KO:
			clip = KO;
			break;
		case LanguageCode.AR:
			clip = AR;
			break;
		case LanguageCode.NL:
			clip = NL;
			break;
		case LanguageCode.IT:
			clip = IT;
			break;
		case LanguageCode.SV:
			clip = SV;
			break;
		case LanguageCode.HI:
			clip = HI;
			break;
		case LanguageCode.UK: // Ukrainian
			clip = UK;
			break;
		case LanguageCode.BE: // Belarusian
			clip = BE;
			break;
		case LanguageCode.NO: // Norwegian
			clip = NO;
			break;
		case LanguageCode.FI: // Finnish
			clip = FI;
			break;
		case LanguageCode.DA: // Danish
			clip = DA;
			break;
		case LanguageCode.TR: // Turkish
			clip = TR;
			break;
		case LanguageCode.PL: // Polish
			clip = PL;
			break;
		case LanguageCode.RO: // Romanian
			clip = RO;
			break;
		case LanguageCode.HU: // Hungarian
			clip = HU;
			break;
		case LanguageCode.CS: // Czech
			clip = CS;
			break;
		case LanguageCode.IN: // Indonesian
			clip = IN;
			break;
		case LanguageCode.MS: // Malay
			clip = MS;
			break;
		case LanguageCode.FA: // Persian
			clip = FA;
			break;
		case LanguageCode.HE: // Hebrew
			clip = HE;
			break;
		case LanguageCode.EL: // Greek
			clip = EL;
			break;
		case LanguageCode.TH: // Thai
			clip = TH;
			break;
		case LanguageCode.BG: // Bulgarian
			clip = BG;
			break;
		case LanguageCode.ET: // Estonian
			clip = ET;
			break;
		case LanguageCode.LA: // Latvian
			clip = LA;
			break;
		case LanguageCode.LT: // Lithuanian
			clip = LT;
			break;
		case LanguageCode.SH: // Serbo-Croatian
			clip = SH;
			break;
		case LanguageCode.UR: // Urdu
			clip = UR;
			break;
			
		default: 
			Debug.LogError("Unhandled language code " + language + " in LocalizedVoiceover!");
			break;
		}
		
		// Missing clips for the current language play nothing.
		if (null != clip) {
			AudioUtils.PlaySound(audio, clip);
		}
	}



	/// <summary>
	/// Shared switch for both voiceover classes; off by default.
	/// </summary>
	public static bool IS_ENABLED = false;

}
