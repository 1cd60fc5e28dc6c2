using UnityEngine;

/// <summary>
/// The light bits counter at the top of the screen. It shows the active inventory's currency and, in
/// Auto mode, hides itself a while after Show; in Manual mode it stays until Hide.
/// </summary>
public class CurrencyCounter : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The light bit icon, where collected bits fly to.
	/// </summary>
	public tk2dSprite sprite;

	/// <summary>
	/// Shows "currency/max".
	/// </summary>
	public tk2dTextMesh text;

	/// <summary>
	/// What is shown and hidden; the sprite's object when not set.
	/// </summary>
	public GameObject root;

	/// <summary>
	/// Auto hides after Show's time; Manual waits for Hide.
	/// </summary>
	public CurrencyCounterMode mode = CurrencyCounterMode.Auto;

	private float _hideTime = -1f;

#endregion

#region Properties

	private GameObject Root { get { return root != null ? root : sprite.gameObject; } }

#endregion

#region Custom Methods

	private void Awake()
	{
		Root.SetActive(false);
	}

	/// <summary>
	/// Shows the counter; in Auto mode it hides after that many seconds (real time).
	/// </summary>
	public void Show(float time = 2f)
	{
		Refresh();
		Root.SetActive(true);
		_hideTime = Time.realtimeSinceStartup + time;
	}

	/// <summary>
	/// Hides the counter.
	/// </summary>
	public void Hide()
	{
		_hideTime = -1f;
		Root.SetActive(false);
	}

	private void Update()
	{
		if (!Root.activeSelf)
		{
			return;
		}

		Refresh();

		if (mode == CurrencyCounterMode.Auto && _hideTime >= 0f && Time.realtimeSinceStartup >= _hideTime)
		{
			Hide();
		}
	}

	private void Refresh()
	{
		PlayerInventory inventory = PlayerGameState.instance.activeInventory;
		if (text != null && inventory != null)
		{
			text.text = inventory.currency + "/" + inventory.maxCurrency;
		}
	}

#endregion

}
