using UnityEngine;

/// <summary>
/// One answer of a choice list, shown as a star. A choice with an xp or harmony reward is a right
/// answer: the reward goes to the hero it benefits.
/// </summary>
[System.Serializable]
public class Choice
{

#region Fields

	/// <summary>
	/// The star's text; an empty text shows no star.
	/// </summary>
	public string text = string.Empty;

	/// <summary>
	/// The id of the item that follows this choice. An id not in the conversation goes on with the
	/// item after the choice list.
	/// </summary>
	public string nextId = string.Empty;

	/// <summary>
	/// The conversation ends after this choice.
	/// </summary>
	public bool isEnd;

	/// <summary>
	/// New faces for the left and right characters once the choice is made; empty keeps them.
	/// </summary>
	public string leftFaceSprite = string.Empty;
	public string rightFaceSprite = string.Empty;

	/// <summary>
	/// Experience given to the benefiting hero, before the hero's xp bonus.
	/// </summary>
	public int xpReward;

	/// <summary>
	/// Hit points added to the benefiting hero's stats.
	/// </summary>
	public int harmonyReward;

	/// <summary>
	/// The hero who gets the rewards; only a hero in the party gets them.
	/// </summary>
	public Character benefits = Character.Steven;

	/// <summary>
	/// A sound played once the choice is made.
	/// </summary>
	public AudioClip clip;

#endregion

}
