using UnityEngine;

/// <summary>
/// The fusion dance shown on the GUI camera during the Alexandrite fusion attack: two animations played side by
/// side, the dancing silhouettes and the gems over them, faded by the attack through their tint.
/// </summary>
public class AlexandriteGemsDance : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// The dancing silhouettes. The attack follows its frames to time the rest of the fusion.
	/// </summary>
	public AEAnimationControllerTk2dNew dance;

	/// <summary>
	/// The gems drawn over the dance.
	/// </summary>
	public AEAnimationControllerTk2dNew gems;

	#endregion
}
