using UnityEngine;
using System.Collections;

/// <summary>
/// A yes/no question. Show takes the popup from the pool with its texts; the answer raises
/// Confirmed or Cancelled, after which the popup plays its outro and goes back to the pool.
/// </summary>
public class ConfirmationPopup : MonoBehaviour
{

#region Fields

	public event System.Action Confirmed;
	public event System.Action Cancelled;

	public tk2dTextMesh messageText;
	public tk2dTextMesh yesText;
	public tk2dTextMesh noText;

	public tk2dUIItem yesButton;
	public tk2dUIItem noButton;

	public Animator animator;

	/// <summary>
	/// How long the outro plays before the popup is pooled.
	/// </summary>
	public float closeTime = 0.167f;

#endregion

#region Custom Methods

	void OnEnable()
	{
		yesButton.OnClick += HandleYes;
		noButton.OnClick += HandleNo;
	}

	void OnDisable()
	{
		yesButton.OnClick -= HandleYes;
		noButton.OnClick -= HandleNo;
	}

	/// <summary>
	/// Shows the question with the labels of its two buttons. The listeners of the popup before
	/// are gone, so each Show gets only its own.
	/// </summary>
	public static ConfirmationPopup Show(string message, string yesLabel, string noLabel)
	{
		ConfirmationPopup popup = ObjectPool.instance.GetObjectByComponent<ConfirmationPopup>("ConfirmationPopup", false);
		popup.Confirmed = null;
		popup.Cancelled = null;
		popup.messageText.text = message;
		popup.yesText.text = yesLabel;
		popup.noText.text = noLabel;
		popup.gameObject.SetActive(true);
		if (popup.animator != null)
		{
			popup.animator.Play("Intro");
		}
		return popup;
	}

	private void HandleYes()
	{
		StartCoroutine(Close(true));
	}

	private void HandleNo()
	{
		StartCoroutine(Close(false));
	}

	/// <summary>
	/// The buttons are let go first so that a second tap cannot answer again.
	/// </summary>
	private IEnumerator Close(bool confirmed)
	{
		yesButton.OnClick -= HandleYes;
		noButton.OnClick -= HandleNo;

		if (confirmed)
		{
			if (Confirmed != null)
			{
				Confirmed();
			}
		}
		else if (Cancelled != null)
		{
			Cancelled();
		}

		if (animator != null)
		{
			animator.Play("Outro");
		}
		yield return new WaitForSeconds(closeTime);

		ObjectPool.PoolObject2(gameObject, false);
	}

#endregion

}
