using UnityEngine;

/// <summary>
/// Lets the player tap a party member while exploring: the character plays a short reaction and goes
/// back to idling. The tap area follows this component's enabled state, which GameController switches
/// with the game's input.
/// </summary>
public class IdleTap : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The tap area over the character.
	/// </summary>
	public tk2dUIItem uiItem;

	/// <summary>
	/// The reaction clip; the character hops in place when it has none.
	/// </summary>
	public string tapClip = "tapped";

	public AudioClip tapSound;

	private BattleCharacter _battleChar;

#endregion

#region Custom Methods

	private void Awake()
	{
		_battleChar = GetComponent<BattleCharacter>();
	}

	private void OnEnable()
	{
		if (uiItem != null)
		{
			uiItem.enabled = true;
			uiItem.OnClick += HandleClick;
		}
	}

	private void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick -= HandleClick;
			uiItem.enabled = false;
		}
	}

	private void HandleClick()
	{
		if (InteractiveRoomObject.isInteracting || _battleChar == null || _battleChar.movement.isRunning)
		{
			return;
		}

		if (tapSound != null)
		{
			GFAudioManager.instance.PlayClip(tapSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}

		if (_battleChar.animator.ContainsClip(tapClip))
		{
			_battleChar.animator.returnToDefault = true;
			_battleChar.animator.Play(tapClip, true);
		}
		else
		{
			StartCoroutine(_battleChar.movement.JumpToTimed(transform.position, false, true, 1f));
		}
	}

#endregion

}
