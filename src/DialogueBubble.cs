using UnityEngine;
using System.Collections;
using System.Text;
using Holoville.HOTween;

/// <summary>
/// The animations of a speech bubble. Both sides use these; a left bubble is flipped.
/// </summary>
public enum DialogueBubbleAnim
{
	DialogueTree_BubbleRight_Intro,
	DialogueTree_BubbleRight_Idle,
	DialogueTree_BubbleRight_ButtonDownState,
	DialogueTree_BubbleRight_Outro
}

/// <summary>
/// A speech bubble of the dialogue tree. SetText wraps the message and sizes the background to it;
/// Print then writes it out letter by letter, and a tap shows the rest at once.
/// </summary>
public class DialogueBubble : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The bubble's backing, sized to the text.
	/// </summary>
	public tk2dSlicedSprite background;

	/// <summary>
	/// The text in the common script.
	/// </summary>
	public tk2dTextMesh textMesh;

	/// <summary>
	/// The text in the alien script; the common one is used when this is not set.
	/// </summary>
	public tk2dTextMesh alienTextMesh;

	/// <summary>
	/// The speaker's name over the bubble, when set.
	/// </summary>
	public tk2dTextMesh nameText;

	/// <summary>
	/// Plays the DialogueBubbleAnim clips.
	/// </summary>
	public Animation animator;

	/// <summary>
	/// Lines are broken between words to stay within this width.
	/// </summary>
	public float maxTextWidth = 220;

	/// <summary>
	/// The room around the text inside the background, across and up.
	/// </summary>
	public Vector2 padding = new Vector2(24, 20);

	/// <summary>
	/// The backing's tint for a prism creature's bubble.
	/// </summary>
	public Color prismCreatureColor = new Color(0.85f, 0.8f, 1, 1);

	public float lettersPerSecond = 60;

	private string _text = string.Empty;
	private string _character = string.Empty;
	private bool _isPrismCreature;
	private bool _useAlienLanguage;
	private bool _isFlipped;

#endregion

#region Properties

	/// <summary>
	/// The speaker, shown in the name text.
	/// </summary>
	public string character
	{
		get { return _character; }
		set
		{
			_character = value;
			if (nameText != null)
			{
				nameText.text = value ?? string.Empty;
				nameText.gameObject.SetActive(!string.IsNullOrEmpty(value));
			}
		}
	}

	/// <summary>
	/// A prism creature's bubble has its own tint.
	/// </summary>
	public bool isPrismCreature
	{
		get { return _isPrismCreature; }
		set
		{
			_isPrismCreature = value;
			background.color = value ? prismCreatureColor : Color.white;
		}
	}

	/// <summary>
	/// Writes the text in the alien script.
	/// </summary>
	public bool useAlienLanguage
	{
		get { return _useAlienLanguage; }
		set
		{
			_useAlienLanguage = value;
			if (alienTextMesh != null)
			{
				alienTextMesh.gameObject.SetActive(value);
				textMesh.gameObject.SetActive(!value);
			}
		}
	}

	/// <summary>
	/// Mirrors the backing so that its tail points at the speaker on the left. The text is not
	/// mirrored.
	/// </summary>
	public bool isFlipped
	{
		get { return _isFlipped; }
		set
		{
			_isFlipped = value;
			background.FlipX = value;
		}
	}

	/// <summary>
	/// The text mesh in use: the alien one for the alien script.
	/// </summary>
	private tk2dTextMesh ShownText
	{
		get { return _useAlienLanguage && alienTextMesh != null ? alienTextMesh : textMesh; }
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Readies the bubble for a message: the text is wrapped to the width, the background sized to
	/// it and the shown text cleared until Print. A bubble back from the pool loses the shrink and
	/// any move of its last use.
	/// </summary>
	public void SetText(string text)
	{
		HOTween.Kill(transform);
		transform.localScale = Vector3.one;

		tk2dTextMesh mesh = ShownText;
		_text = Wrap(text ?? string.Empty, mesh);
		Bounds bounds = mesh.GetEstimatedMeshBoundsForString(_text);
		background.dimensions = new Vector2(bounds.size.x + padding.x, bounds.size.y + padding.y);
		mesh.text = string.Empty;
	}

	/// <summary>
	/// Writes the text out letter by letter. A tap shows the whole text at once; that tap ends on
	/// its own frame, so it does not also count as the tap that moves the conversation on.
	/// </summary>
	public IEnumerator Print()
	{
		tk2dTextMesh mesh = ShownText;
		float shown = 0;
		while (shown < _text.Length)
		{
			yield return null;
			if (Input.GetMouseButtonDown(0))
			{
				break;
			}
			shown += lettersPerSecond * Time.deltaTime;
			mesh.text = _text.Substring(0, Mathf.Min(_text.Length, (int)shown));
		}
		mesh.text = _text;
		yield return null;
	}

	/// <summary>
	/// Breaks the text between words so that no line is wider than maxTextWidth. A single word
	/// wider than that keeps a line of its own.
	/// </summary>
	private string Wrap(string text, tk2dTextMesh mesh)
	{
		StringBuilder result = new StringBuilder();
		string[] paragraphs = text.Split('\n');
		for (int p = 0; p < paragraphs.Length; p++)
		{
			if (p > 0)
			{
				result.Append('\n');
			}
			string line = string.Empty;
			string[] words = paragraphs[p].Split(' ');
			for (int w = 0; w < words.Length; w++)
			{
				string candidate = line.Length == 0 ? words[w] : line + " " + words[w];
				if (line.Length > 0 && mesh.GetEstimatedMeshBoundsForString(candidate).size.x > maxTextWidth)
				{
					result.Append(line).Append('\n');
					line = words[w];
				}
				else
				{
					line = candidate;
				}
			}
			result.Append(line);
		}
		return result.ToString();
	}

#endregion

}
