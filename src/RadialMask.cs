using UnityEngine;

/// <summary>
/// Shows a ring sprite only over an arc of angle degrees from the top, clockwise (360 shows all of it).
/// </summary>
public class RadialMask : MonoBehaviour
{

#region Fields

	[SerializeField]
	private float _angle = 360f;

#endregion

#region Properties

	/// <summary>
	/// The arc shown, 0 to 360 degrees.
	/// </summary>
	public float angle
	{
		get { return _angle; }
		set { _angle = Mathf.Clamp(value, 0f, 360f); }
	}

#endregion

}
