/// <summary>
/// Names of the GUI skin's custom styles; the skin's customStyles follow this order.
/// </summary>
public enum CustomStyle
{
	BTN_1_1,
	BTN_4_1,
	BTN_CLOSE,
	BTN_INVISIBLE,
	BTN_LANGUAGE,
	BTN_MUSIC_OFF,
	BTN_MUSIC_ON,
	BTN_NEXT,
	BTN_OK,
	BTN_PLAY,
	BTN_PREV,
	BTN_Q,
	BTN_SKIP,
	BTN_SOUND_OFF,
	BTN_SOUND_ON,
	HEADER,
	HEADER_SHADE,
	HEADER_WHITE,
	LABEL,
	LABEL_CENTERED,
	LABEL_CENTERED_SHADE,
	LABEL_SHADE,
}
