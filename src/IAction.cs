/// <summary>
/// Something a character can do in battle or while exploring: an ability or a consumable item.
/// It names its cost, icon, menu group, targeting and the effect that plays it.
/// </summary>
public interface IAction
{
	/// <summary>
	/// Star points it costs (an ability's cost after the shared discount).
	/// </summary>
	int starCost { get; }
	string iconSpriteName { get; }
	string actionName { get; }
	/// <summary>
	/// The action menu group it sits in; empty for the top level.
	/// </summary>
	string selectorPath { get; }
	TargetCount targetCount { get; }
	TargetType targetType { get; }
	/// <summary>
	/// The effect prefab that plays the action; it is taken from the pool by its name.
	/// </summary>
	ActionEffect effect { get; }
}
