using UnityEngine;

/// <summary>
/// The fusion itself, shown on the GUI camera during the Alexandrite fusion attack: the gems merging and the
/// Alexandrite emerging from them, faded by the attack through their tint.
/// </summary>
public class AlexandriteFuse : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// The fused Alexandrite. The attack follows its frames to know when the fusion has ended.
	/// </summary>
	public AEAnimationControllerTk2dNew alexandrite;

	/// <summary>
	/// The gems flying together.
	/// </summary>
	public AEAnimationControllerTk2dNew gems;

	#endregion
}
