/// <summary>
/// The languages the game's text comes in. The name of a code is also the name of its language
/// file under Resources/Languages.
/// </summary>
public enum LanguageCode
{
	EN,
	FR,
	IT,
	RU,
	TR,
	AR,
	ES,
	PT,
	ZH,
	KO,
	JA
}
