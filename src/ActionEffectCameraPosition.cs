/// <summary>
/// Where an action's camera moves: where it was, to the caster, to the targets, or to the point
/// in front of the caster or of the targets.
/// </summary>
public enum ActionEffectCameraPosition
{
	Default,
	Caster,
	Target,
	CasterFront,
	TargetFront
}
