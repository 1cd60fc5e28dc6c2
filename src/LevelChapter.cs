/// <summary>
/// The chapters of the level map. A is the first chapter and is always open; None means no
/// chapter.
/// </summary>
public enum LevelChapter
{
	None,
	A,
	BlueSeaSpire,
	IndigoCaves
}
