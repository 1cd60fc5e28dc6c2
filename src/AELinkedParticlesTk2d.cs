/*
 * Keeps a pooled particle system on one named sprite of whichever clip the controller is playing.
 * It takes the particles from the pool on enable and returns them on disable, except during
 * application quit. It finds the sprite when the clip changes, and moves the particles to that
 * sprite plus positionOffset every frame. They sort one step in front of or behind the animation.
 */
using UnityEngine;

public class AELinkedParticlesTk2d : MonoBehaviour {
	
	public AEAnimationController controller;
	public ParticleSystem particleSystemPrefab;
	
	public string spriteName;
	public Vector2 positionOffset;
	public bool isBehind = false;
	
	
	ParticleSystem particles;
	AEClipTemplate currentClip;
	AEAnimationTk2d currentAnim;
	AESprite currentSprite;
	
	/// <summary>
	/// Set on quit so OnDisable during shutdown does not touch the pool.
	/// </summary>
	bool applicationIsQuitting;
	
	void OnEnable()
	{
		// Particles stay as they were when the prefab or the pool is missing.
		if(particleSystemPrefab != null && ObjectPool.instance != null)
			particles = ObjectPool.instance.GetObjectForType(particleSystemPrefab.name, false).GetComponent<ParticleSystem>();
		// On a re-enable the new particles are sorted and shown as Start did for the first.
		if(currentClip != null)
			UpdateSprite();
	}
	
	void OnDisable()
	{
		if(applicationIsQuitting)
			return;
		if(particles != null)
			ObjectPool.instance.PoolObject(particles.gameObject);
	}
	
	void Start () {
		if(controller == null)
		{
			controller = GetComponent<AEAnimationController>();
		}
		currentClip = controller.currentClip;
		currentAnim = currentClip.anim as AEAnimationTk2d;
		
		UpdateSprite();
	}
	
	// Update is called once per frame
	void Update () {
		
		
		// A clip change is noticed by reference and triggers a new sprite lookup.
		if(controller.currentClip != currentClip)
		{
			currentClip = controller.currentClip;
			currentAnim = currentClip.anim as AEAnimationTk2d;
			UpdateSprite();
		}
		
		if(currentSprite != null && particles != null)
		{
			particles.transform.position = currentSprite.transform.position + new Vector3(positionOffset.x, positionOffset.y, 0);
		}
	}
	
	void UpdateSprite()
	{
		currentSprite = null;
		
		// The first sprite with a matching name wins; with no match the particles are hidden.
		for(int i=0,len=currentClip.anim.sprites.Count;i<len;i++)
		{
			if(currentClip.anim.sprites[i].name == spriteName)
			{
				currentSprite = currentClip.anim.sprites[i];
				break;
			}
		}
		
		if(particles == null)
			return;
		
		if(currentSprite != null)
		{
			particles.renderer.sortingLayerName = currentAnim.sortingLayerName;
			// For example, an animation at sorting order 5 puts the particles at 4 when isBehind
			// is set and at 6 otherwise.
			particles.renderer.sortingOrder = currentAnim.sortingOrder + (isBehind ? -1 : 1);
			particles.gameObject.SetActive(true);
		}
		else
		{
			particles.gameObject.SetActive(false);
		}
	}
	
	void OnApplicationQuit()
	{
		applicationIsQuitting = true;
	}
}
