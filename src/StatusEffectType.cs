/// <summary>
/// Whether a status effect helps (Buff) or harms (Debuff) its character. Cures remove debuffs.
/// </summary>
public enum StatusEffectType
{
	Buff,
	Debuff
}
