/*
 * Groups the effect's self-destruct, sprite, animator and sorting components.
 */
using UnityEngine;

public class ShieldBreakerFX : MonoBehaviour
{
	public SelfDestruct selfDestruct;
	public tk2dSprite sprite;
	public tk2dSpriteAnimator animator;
	public Sortable sortable;
}
