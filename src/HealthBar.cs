using UnityEngine;

/// <summary>
/// A bar whose fill shows a share from 0 to 1 (a character's hit points). While not enabled it
/// is hidden and keeps its share.
/// </summary>
public class HealthBar : MonoBehaviour
{

#region Fields

	public tk2dSlicedSpriteHelper fill;

	/// <summary>
	/// The fill's width when full.
	/// </summary>
	public float width = 30f;

	[SerializeField]
	private float _percent = 1f;
	[SerializeField]
	private bool _isEnabled = true;

#endregion

#region Properties

	public float percent
	{
		get
		{
			return _percent;
		}
		set
		{
			_percent = Mathf.Clamp01(value);
			if (fill != null)
			{
				fill.Width = width * _percent;
			}
		}
	}

	public bool isEnabled
	{
		get
		{
			return _isEnabled;
		}
		set
		{
			_isEnabled = value;
			gameObject.SetActive(value);
		}
	}

#endregion

}
