using UnityEngine;

// A component that contains voiceover AudioClips (one per language) and plays that one, 
// that is in the currently selected language (Language.CurrentLanguage)
public class LocalizedRandomVoiceover : MonoBehaviour {
	/// <summary>
	/// Clip pools per language; one clip is chosen at random on each Say.
	/// </summary>
	public AudioClip[] EN; // English
	
	public AudioClip[] RU; // Russian	
	public AudioClip[] DE; // German

	public AudioClip[] FR; // French

	public AudioClip[] ES; // Spanish
	public AudioClip[] PT; // Portuguese

	public AudioClip[] ZH; // Chinese
	public AudioClip[] JA; // Japanese
	public AudioClip[] KO; // Korean

	public AudioClip[] AR; // Arabic
	public AudioClip[] NL; // Dutch
	public AudioClip[] IT; // Italian
	public AudioClip[] SV; // Swedish
	public AudioClip[] HI; // Hindi
	
	public AudioClip[] UK; // Ukrainian
	public AudioClip[] BE; // Belarusian
	public AudioClip[] NO; // Norwegian
	public AudioClip[] FI; // Finnish
	public AudioClip[] DA; // Danish
	public AudioClip[] TR; // Turkish
	public AudioClip[] PL; // Polish
	public AudioClip[] RO; // Romanian
	public AudioClip[] HU; // Hungarian
	public AudioClip[] CS; // Czech
	
	public AudioClip[] IN; // Indonesian
	public AudioClip[] MS; // Malay
	public AudioClip[] FA; // Persian
	public AudioClip[] HE; // Hebrew
	public AudioClip[] EL; // Greek   
	public AudioClip[] TH; // Thai
	public AudioClip[] BG; // Bulgarian
	public AudioClip[] ET; // Estonian
	public AudioClip[] LA; // Latvian   
	public AudioClip[] LT; // Lithuanian
	public AudioClip[] SH; // Serbo-Croatian
	public AudioClip[] UR; // Urdu
	
	/// <summary>
	/// Uses LocalizedVoiceover's switch, so both classes turn on and off together.
	/// </summary>
	public void Say(AudioSource audio) {
		if (!LocalizedVoiceover.IS_ENABLED) {
			return;
		}

		LanguageCode language = Language.CurrentLanguage();
		AudioClip[] clips = null;
		switch(language) {
		case LanguageCode.EN:
			clips = EN;
			break;
		case LanguageCode.RU:
			clips = RU;
			break;
		case LanguageCode.DE:
			clips = DE;
			break;
		case LanguageCode.FR:
			clips = FR;
			break;
		case LanguageCode.ES:
			clips = ES;
			break;
		case LanguageCode.PT:
			clips = PT;
			break;
		case LanguageCode.ZH:
			clips = ZH;
			break;
		case LanguageCode.JA:
			clips = JA;
			break;
		case LanguageCode.KO:
			clips = KO;
			break;
		case LanguageCode.AR:
			clips = AR;
			break;
		case LanguageCode.NL:
			clips = NL;
			break;
		case LanguageCode.IT:
			clips = IT;
			break;
		case LanguageCode.SV:
			clips = SV;
			break;
		case LanguageCode.HI:
			clips = HI;
			break;
		case LanguageCode.UK: // Ukrainian
			clips = UK;
			break;
		case LanguageCode.BE: // Belarusian
			clips = BE;
			break;
		case LanguageCode.NO: // Norwegian
			clips = NO;
			break;
		case LanguageCode.FI: // Finnish
			clips = FI;
			break;
		case LanguageCode.DA: // Danish
			clips = DA;
			break;
		case LanguageCode.TR: // Turkish
			clips = TR;
			break;
		case LanguageCode.PL: // Polish
			clips = PL;
			break;
		case LanguageCode.RO: // Romanian
			clips = RO;
			break;
		case LanguageCode.HU: // Hungarian
			clips = HU;
			break;
		case LanguageCode.CS: // Czech
			clips = CS;
			break;
		case LanguageCode.IN: // Indonesian
			clips = IN;
			break;
		case LanguageCode.MS: // Malay
			clips = MS;
			break;
		case LanguageCode.FA: // Persian
			clips = FA;
			break;
		case LanguageCode.HE: // Hebrew
			clips = HE;
			break;
		case LanguageCode.EL: // Greek
			clips = EL;
			break;
		case LanguageCode.TH: // Thai
			clips = TH;
			break;
		case LanguageCode.BG: // Bulgarian
			clips = BG;
			break;
		case LanguageCode.ET: // Estonian
			clips = ET;
			break;
		case LanguageCode.LA: // Latvian
			clips = LA;
			break;
		case LanguageCode.LT: // Lithuanian
			clips = LT;
			break;
		case LanguageCode.SH: // Serbo-Croatian
			clips = SH;
			break;
		case LanguageCode.UR: // Urdu
			clips = UR;
			break;

		// Unlisted languages only log an error and play nothing.
		default: 
			Debug.LogError("Unhandled language code " + language + " in LocalizedVoiceover!");
			break;
		}
		
		// Null or empty pools are skipped because PlayRandomSound indexes into the array.
		if (clips != null && clips.Length > 0) {
			AudioUtils.PlayRandomSound(audio, clips);
		}
	}
}
