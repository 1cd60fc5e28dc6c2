using UnityEngine;

/// <summary>
/// The camera that draws the GUI over the game, with its screen anchors and the GUI parts other code
/// reaches: battle GUI, cinema bars, currency counter, pause button and screen, game over screen.
/// </summary>
public class GUICamera : MonoBehaviour
{

#region Fields

	public Transform anchorUpperCenter;
	public Transform anchorMiddleCenter;
	public Transform anchorLowerCenter;
	public Transform anchorLowerRight;

	public BattleGUI battleGUI;
	public CinemaBars cinemaBars;
	public CurrencyCounter currencyCounter;
	public PauseButton pauseButton;
	public PauseScreen pauseScreen;

	/// <summary>
	/// Shown when the party is defeated; the pause screen does not open over it.
	/// </summary>
	public GameOverScreen gameOverScreen;

	private static GUICamera _instance;

#endregion

#region Properties

	public static GUICamera instance { get { return _instance; } }

#endregion

#region Custom Methods

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

#endregion

}
