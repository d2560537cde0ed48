// Stand-in for the localisation package's language codes: every code the project names.
public enum LanguageCode
{
	EN, RU, DE, FR, ES, PT, PT_BR, IT, NL, JA, ZH, ZH_TW, KO, AR, SV, HI, UK, BE, NO, FI, DA, TR, PL,
	RO, HU, CS, IN, MS, FA, HE, EL, TH, BG, ET, LA, LV, LT, SR, SH, HR, SK, SL, AF, VI, UR
}
